using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using JackpotsModel = SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel;

namespace SelneTia.JalraTo.Mvp.Presenters.Jackpots.Wins
{
    public class SingleJackpotWinPresenter : PresenterBehaviour
    {
        protected virtual JackpotsModel JackpotsModel => Locator.Get<JackpotsModel>();

        #region Popup Lifecycle Methods

        public void Collect()
        {
            // Collects and consumes the wins, so TotalJackpotWin drops once this has run.
            JackpotsModel.CollectAndConsumeJackpotWins<IJackpotSingleWin>();
        }

        public void SequenceComplete()
        {
            // Returns to the state the popup was opened from.
            this.Back<StateMachineEvents.Triggers>();
        }
        #endregion

        #region Bindings

        public long TotalJackpotWin => JackpotsModel.GetJackpotWinsTotal<IJackpotSingleWin>();

        #endregion
    }
}
