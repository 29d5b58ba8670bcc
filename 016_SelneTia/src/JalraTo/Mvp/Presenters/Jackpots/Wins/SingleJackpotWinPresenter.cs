using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using JackpotsModel = SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel;

namespace SelneTia.JalraTo.Mvp.Presenters.Jackpots.Wins
{
    public class SingleJackpotWinPresenter : PresenterBehaviour
    {
        protected virtual JackpotsModel JackpotsModel => Locator.Get<JackpotsModel>();

        private IPromise _collect;

        #region Popup Lifecycle Methods

        public void Collect()
        {
            // Collects and consumes the wins, so TotalJackpotWin drops once this has run.
            _collect = JackpotsModel.CollectAndConsumeJackpotWins<IJackpotSingleWin>();
        }

        public void SequenceComplete()
        {
            // Returns to the state the popup was opened from once the collect has answered; a
            // refused collect posts the collect error first, and its continue button returns.
            _collect.Then(() => this.Back<StateMachineEvents.Triggers>())
                .Fail(error => ThrowError(GameError.CollectJackpotFailed, () => this.Back<StateMachineEvents.Triggers>()));
        }
        #endregion

        #region Bindings

        public long TotalJackpotWin => JackpotsModel.GetJackpotWinsTotal<IJackpotSingleWin>();

        #endregion
    }
}
