/*
 * Exposes the three Cashman reward kinds, each a CashmanReward over one bonus type that shares a
 * single bonus service, together with the reward multiplier. It also forwards bonus-win
 * notifications from the router to the notifications model. The reward wrappers are created on
 * first access, and the multiplier is created in Initialize. FakeBonusNotification sends a
 * notification down the same path as one that comes from the router.
 */
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Bonuses.v2;
using UnityEngine;
using System;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.Cashman.CashmanRewards.Models.FakeRewards;
using SelneTia.JalraTo.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
    public class CashmanRewardsModel : Model, ICashmanRewardsModel
    {
        #region Fields

        private IBonusService _bonusService;
        private CashmanReward<ITurboRewardBonus> _turboReward;
        private CashmanReward<IInstantRewardBonus> _instantReward;
        private CashmanReward<IDailyRewardBonus> _dailyReward;
        private CashmanRewardMultiplier _rewardMultiplier;

        #endregion

        #region Private properties

        /// <summary>
        /// The bonus service is fetched from CoreTechContext on first use and cached.
        /// </summary>
        private IBonusService BonusService { get { return _bonusService ?? (_bonusService = CoreTechContext.Bonuses); } }

        #endregion

        #region Model Callbacks

        protected override void Initialize()
        {
            // RewardMultiplier stays null until Initialize has run.
            _rewardMultiplier = new CashmanRewardMultiplier(CoreTechContext.Router);

            CoreTechContext.Router.Subscribe<IRewardBonusWinInfo>(OnBonusWinInfoReceived);
        }

        protected override void Dispose()
        {
            // Only the win-info subscription is removed here; the multiplier's own router
            // subscriptions go with its finalizer.
            CoreTechContext.Router.Unsubscribe<IRewardBonusWinInfo>(OnBonusWinInfoReceived);
        }

        #endregion Model callbacks

        #region ICashmanRewardsModel Implementation

        /// <summary>
        /// Each wrapper is created on first access, and its constructor subscribes to store updates
        /// and loads the current bonus.
        /// </summary>
        public CashmanReward<ITurboRewardBonus> TurboReward { get { return _turboReward ?? (_turboReward = new CashmanReward<ITurboRewardBonus>(BonusService)); } }
        public CashmanReward<IInstantRewardBonus> InstantReward { get { return _instantReward ?? (_instantReward = new CashmanReward<IInstantRewardBonus>(BonusService)); } }
        public CashmanReward<IDailyRewardBonus> DailyReward { get { return _dailyReward ?? (_dailyReward = new CashmanReward<IDailyRewardBonus>(BonusService)); } }
        public CashmanRewardMultiplier RewardMultiplier { get { return _rewardMultiplier; } }

        /// <summary>
        /// Looked up again on every access instead of cached.
        /// </summary>
        protected ICashmanNotificationsModel NotificationModel { get { return Get<ICashmanNotificationsModel>(); } }

        public void FakeBonusNotification(IRewardBonusWinInfo notification)
        {
            OnBonusWinInfoReceived(notification);
        }

        private void OnBonusWinInfoReceived(IRewardBonusWinInfo notification)
        {
            NotificationModel.ShowBonusWinNotification(notification);
        }

        /// <summary>
        /// True only for a multiplier above 1.0; it reads the multiplier info, so player data must
        /// already have set it.
        /// </summary>
        public bool MultiplierAnimationRequired { get { return RewardMultiplier.RewardMultiplierInfo.Value.Multiplier > 1.0f; } }

        #endregion
    }
}
