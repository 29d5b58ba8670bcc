/*
 * Exposes the three reward bonuses as bindable properties for the lobby status view and guards
 * opening the daily wheel. A flag set and cleared by the state enter and exit handlers records
 * whether the presenter's state is active.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.StateMachine;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.Bonuses;
using DG.Tweening;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class CashmanRewardsStatusPresenter : PresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        /// <summary>
        /// True only between OnEnterState and OnExitState. It starts as false, so the wheel cannot
        /// open before the first enter.
        /// </summary>
        private bool _isInLobby;

        private CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get< CashmanRewardsModel >(); }
        }

        public BindableProperty<IDailyRewardBonus> DailyBonus
        {
            get { return RewardsModel.DailyReward.Bonus; }
        }

        public BindableProperty<ITurboRewardBonus> TurboBonus
        {
            get { return RewardsModel.TurboReward.Bonus; }
        }
        public BindableProperty<IInstantRewardBonus> InstantBonus
        {
            get { return RewardsModel.InstantReward.Bonus; }
        }
            
        public void OnEnterState()
        {
            _isInLobby = true;
        }

        public void OnExitState()
        {
            _isInLobby = false;
        }

        public void OpenDailyWheelReward()
        {
            if ( DailyWheelCanBeTriggered )
                Dispatch( StateMachineEvents.Triggers.OpenDailyWheelRewardsPopup );
        }

        private bool DailyWheelCanBeTriggered
        {
            // All conditions must hold: the state is active, the daily reward is enabled, there
            // are no pending errors, and both UI and input are enabled.
            get { return _isInLobby && RewardsModel.DailyReward.IsEnabled && !ErrorModel.Any() && ApplicationModel.UIEnabled.Value && ApplicationModel.InputEnabled.Value; }
        }
    }
}
