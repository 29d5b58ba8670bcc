/*
 * Turns model changes into events for the in-game multiplier view. Awake records the current
 * multiplier and subscribes to the multiplier info and the notifications-enabled flag, and
 * OnDestroy removes both handlers. Each multiplier info change raises MultiplierChanged when the
 * multiplier itself moved, and XpChanged when it did not.
 */
using System;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Presenters;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class InGameMultiplierPresenter : Framework.Mvp.PresenterBehaviour
    {
        /// <summary>
        /// Each event starts with an empty handler, so Invoke works without a null check even when
        /// no view has subscribed.
        /// </summary>
        public event Action MultiplierChanged = () => { };
        public event Action XpChanged = () => { };
        public event Action<bool> NotificationsEnabledChanged = a => { };

        /// <summary>
        /// The last multiplier this presenter saw, used to tell a multiplier change from any other
        /// change to the info.
        /// </summary>
        private float _lastMultiplier;

        private CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get<CashmanRewardsModel>(); }
        }
        
        protected NotificationModel NotificationModel
        {
            get { return Locator.Get<NotificationModel>(); }
        }

        private void Awake()
        {
            _lastMultiplier = RewardsModel.RewardMultiplier.RewardMultiplierInfo.Value.Multiplier;
            RewardsModel.RewardMultiplier.RewardMultiplierInfo.OnChange += OnRewardMultiplierChanged;
            NotificationModel.IsEnabled.OnChange += HandleNotificationsEnabledChanged;
        }

        private void HandleNotificationsEnabledChanged(bool state)
        {
            NotificationsEnabledChanged.Invoke(state);
        }

        private void OnRewardMultiplierChanged(IRewardMultiplierInfo info)
        {
            // Floats are compared approximately. Going from 1.0 to 1.5 stores 1.5 and raises
            // MultiplierChanged; a later change still at 1.5 raises XpChanged.
            if(!Mathf.Approximately(_lastMultiplier, info.Multiplier))
            {
                _lastMultiplier = info.Multiplier;
                MultiplierChanged.Invoke();
                return;
            }

            XpChanged.Invoke();
        }

        private void OnDestroy()
        {
            RewardsModel.RewardMultiplier.RewardMultiplierInfo.OnChange -= OnRewardMultiplierChanged;
            NotificationModel.IsEnabled.OnChange -= HandleNotificationsEnabledChanged;
        }

        public float CurrentLevelProgress
        {
            get { return RewardsModel.RewardMultiplier.CurrentLevelProgress; }
        }

        public float CurrentMultiplier
        {
            get { return RewardsModel.RewardMultiplier.RewardMultiplierInfo.Value.Multiplier; }
        }
    }
}
