/*
 * Shows fake bonus notifications through the rewards model after a delay. The single-reward
 * commands keep the bonus to show in the shared _push field and schedule ShowNotification, which
 * reads that field when the timeout fires. The multiple-rewards command schedules
 * FakeMultipleRewards, which builds its own bonuses. The rewards model is looked up when the
 * timeout runs, not when the command is given.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    public class FakeBonusNotificationDebugCommand : DebugCommand
    {
        /// <summary>
        /// Holds the bonus waiting to be shown; each single-reward command overwrites it. If two
        /// commands run before the first timeout fires, both scheduled callbacks show the later
        /// bonus.
        /// </summary>
        private FakeWinInfo _push;

        public FakeBonusNotificationDebugCommand() { }

        [CommandHandler(Group = "Notifications", Description = "Fake instant reward notification")]
        public void FakeInstantRewardNotification()
        {
            _push = new FakeWinInfo(BonusType.InstantRewardBonus);
            // The delay value 3 goes to the coroutine scheduler, and the field set just above is
            // read only when the timeout runs.
            CoroutineScheduler.Instance.SetTimeout(ShowNotification, 3);
            
        }

        [CommandHandler(Group = "Notifications", Description = "Fake turbo reward notification")]
        public void FakeTurboRewardNotification()
        {
            _push = new FakeWinInfo(BonusType.TurboRewardBonus);
            CoroutineScheduler.Instance.SetTimeout(ShowNotification, 3);
        }

        [CommandHandler(Group = "Notifications", Description = "Fake daily reward notification")]
        public void FakeDailyRewardNotification()
        {
            _push = new FakeWinInfo(BonusType.DailyRewardBonus);
            CoroutineScheduler.Instance.SetTimeout(ShowNotification, 3);
        }

        [CommandHandler(Group = "Notifications", Description = "Fake multiple reward notifications")]
        public void FakeMultipleRewardNotifications()
        {
            // No field is used here; the bonuses are built inside FakeMultipleRewards when it
            // runs.
            CoroutineScheduler.Instance.SetTimeout(FakeMultipleRewards, 3);
            
        }

        private void FakeMultipleRewards()
        {
            // Sends nine notifications as three rounds of daily, turbo and instant bonuses, one
            // call at a time in that order.
            CashmanRewardsModel rewardsModel = Get<CashmanRewardsModel>();
            
            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.DailyRewardBonus));
            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.TurboRewardBonus));
            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.InstantRewardBonus));

            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.DailyRewardBonus));
            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.TurboRewardBonus));
            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.InstantRewardBonus));

            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.DailyRewardBonus));
            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.TurboRewardBonus));
            rewardsModel.FakeBonusNotification(new FakeWinInfo(BonusType.InstantRewardBonus));
        }

        /// <summary>
        /// Shows whatever _push holds when the timeout fires, which may differ from the bonus set
        /// by the command that scheduled this call.
        /// </summary>
        private void ShowNotification()
        {
            CashmanRewardsModel rewardsModel = Get<CashmanRewardsModel>();
            rewardsModel.FakeBonusNotification(_push);
        }
    }
}
