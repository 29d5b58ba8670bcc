/*
 * Opens the Facebook connect bonus popup through the base navigation only when the bonus model
 * says the bonus is available. Otherwise it completes without navigating, so its queue moves on.
 */
using JalraTo.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class NavigateToFacebookBonusAction : NavigateToStateAction, ILocatorDependentAction
    {
        public NavigateToFacebookBonusAction()
            : base(StateMachineEvents.Triggers.OpenFacebookConnectBonusPopup, ActionsPriorities.FacebookBonus)
        {

        }

        #region ILocatorDependentAction implementation

        public IModelLocator Locator
        {
            protected get;
            set;
        }

        #endregion

        public override void InternalExecute()
        {
            // Locator must be set before execution. Availability is read when the action starts,
            // not when it was queued.
            var bonus = Locator.Get<ICashmanBonusModel>();
            if (bonus.IsFacebookConnectBonusAvailable)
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
