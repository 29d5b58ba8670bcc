/*
 * Presenter for the rewards popup shell. It closes the popup through a state-machine trigger and
 * refreshes bonus status when the app returns from the background.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Bonuses;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Views;
using SelneTia.Framework.StateMachine;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class CashmanRewardsPresenter : PresenterBehaviour
    {
        public void OnClose()
        {
            Dispatch( StateMachineEvents.Triggers.CloseCashmanRewardsPopup );
        }

        void OnApplicationPause( bool pauseStatus )
        {
            // Unity passes false when the application resumes, so a refresh happens on returning
            // and not on pausing.
            if( !pauseStatus )
            {
                Locator.Get< BonusModel >().RefreshBonusStatus();
            }
        }
    }
}
