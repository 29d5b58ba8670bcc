/*
 * Unity model component that is the shared entry point for the three scheduled rewards, the XP
 * multiplier and bonus-win notifications. Each reward wrapper is built on first access from the
 * bonus component's store reader and its typed collect method. The multiplier is created in Start,
 * so it is null before Start runs. Routed IRewardBonusWinInfo messages and FakeBonusNotification
 * both end in the same notification call.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Bonuses;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Messages;
using UnityEngine;

namespace SelneTia.Cashman.CashmanRewards.Models {
    /// <summary>
    /// The required components ensure that GetComponent in BonusApi and the router subscriptions
    /// have something to find.
    /// </summary>
    [RequireComponent(typeof(BonusComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class CashmanRewardsModel : ModelBehaviour, IModel {

        private BonusComponent _bonusComponent;
        private CashmanReward<ITurboRewardBonus> _turboReward;
        private CashmanReward<IInstantRewardBonus> _instantReward;
        private CashmanReward<IDailyRewardBonus> _dailyReward;
        private CashmanRewardMultiplier _rewardMultiplier;

        /// <summary>
        /// Caches the component on first use.
        /// </summary>
        private BonusComponent BonusApi
        {
            get
            {
                if (_bonusComponent == null)
                    _bonusComponent = GetComponent<BonusComponent>();
                return _bonusComponent;
            }
        }

        public void Start()
        {
            _rewardMultiplier = new CashmanRewardMultiplier(Router);
            // Paired with the Unsubscribe in OnDestroy.
            Router.Subscribe< IRewardBonusWinInfo >( OnBonusWinInfoReceived );
        }

        void OnDestroy()
        {
            Router.Unsubscribe< IRewardBonusWinInfo >( OnBonusWinInfoReceived );
        }

        public CashmanReward<ITurboRewardBonus> TurboReward
        {
            get
            {
                if(_turboReward == null)
                    _turboReward = new CashmanReward<ITurboRewardBonus>(BonusApi.BonusStoreReader, BonusApi.CollectBonus<ITurboRewardBonus>);
                return _turboReward;
            }
        }

        public CashmanReward<IInstantRewardBonus> InstantReward
        {
            get
            {
                if(_instantReward == null)
                    _instantReward = new CashmanReward<IInstantRewardBonus>(BonusApi.BonusStoreReader, BonusApi.CollectBonus<IInstantRewardBonus>);
                return _instantReward;
            }
        }

        public CashmanReward<IDailyRewardBonus> DailyReward
        {
            get
            {
                if(_dailyReward == null)
                    _dailyReward = new CashmanReward<IDailyRewardBonus>(BonusApi.BonusStoreReader, BonusApi.CollectBonus<IDailyRewardBonus>);
                return _dailyReward;
            }
        }

        public CashmanRewardMultiplier RewardMultiplier
        {
            get { return _rewardMultiplier; }
        }

        protected NotificationModel NotificationModel
        {
            get { return Locator.Get<NotificationModel>(); }
        }

        public void FakeBonusNotification( IRewardBonusWinInfo notification )
        {
            // Uses the same path as a routed notification, so a faked win shows like a real one.
            OnBonusWinInfoReceived( notification );
        }

        private void OnBonusWinInfoReceived( IRewardBonusWinInfo notification )
        {
            NotificationModel.ShowBonusWinNotification( notification );
        }

        public bool MultiplierAnimationRequired
        {
            // True only for multipliers above 1, for example 1.5. It needs multiplier info from
            // player data before it can be read.
            get { return RewardMultiplier.RewardMultiplierInfo.Value.Multiplier > 1; }
        }
    }
}
