/*
 * Opens the jackpot win popup with the given payload only when the jackpot model reports single
 * jackpot wins. Otherwise it completes without navigating, so the queue continues. It uses the
 * single-jackpot-win priority, and its Locator must be set before execution.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters.Jackpots;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class NavigateToJackpotWinAction : NavigateToStateAction, ILocatorDependentAction
    {
        public NavigateToJackpotWinAction(JackpotWinPayload payload)
            : base(StateMachineEvents.Triggers.ToJackpotWinPopup, ActionsPriorities.SingleJackpotWin, payload)
        {
            
        }

        #region ILocatorDependentAction implementation

        public IModelLocator Locator
        {
            protected get; set;
        }

        #endregion

        public override void InternalExecute()
        {
            // Checked at run time, so wins cleared after queuing make the action skip the popup.
            var jackpot = Locator.Get<IJackpotsModel>();
            var hasJackpot = jackpot.HasJackpotWins<IJackpotSingleWin>();
            if (hasJackpot)
            {
                base.InternalExecute();
            }
            else
            {
                Complete();
            }
        }
    }
}
