/*
 * Builds the app's notification model on the framework base. It registers one unique-slot policy
 * and four queued policies, turns each Show call into a typed notification handed to Queue, and
 * mirrors the base enabled state into a bindable property. Each notification class sets a
 * PolicyType equal to the type given to one of the policies here, which is how a notification is
 * paired with its policy. Jackpot-qualifying and jackpot-disabled notices share the unique
 * current-game policy, while jackpot wins and bonus wins share the other-player queue.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.Framework.Mvp.Models.Notifications;
using SelneTia.Framework.Mvp.Models.Notifications.Impl;

namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public class CashmanNotificationsModel : NotificationsModel, ICashmanNotificationsModel
    {
        /// <summary>
        /// Capacity passed to each queued policy, so all four queues are built with a limit of 5.
        /// </summary>
        private const uint _maximumNotifications = 5;

        private readonly MutableBindableProperty<bool> _notificationsAreEnabled = new MutableBindableProperty<bool>();

        /// <summary>
        /// The only non-queued policy; ClearCurrentSlotNotifications empties it on its own.
        /// </summary>
        private readonly UniqueNoticationPolicy _currentGameJackpotPolicy = new UniqueNoticationPolicy(CashmanNotificationPolicyTypes.CurrentGameJackpotPolicy);
        private readonly QueuedNotificationPolicy _otherPlayerPolicy = new QueuedNotificationPolicy(_maximumNotifications, CashmanNotificationPolicyTypes.OtherPlayerPolicy);
        private readonly QueuedNotificationPolicy _piggyBankPolicy = new QueuedNotificationPolicy(_maximumNotifications, CashmanNotificationPolicyTypes.PiggyBankPolicy);
        private readonly QueuedNotificationPolicy _missionPolicy = new QueuedNotificationPolicy(_maximumNotifications, CashmanNotificationPolicyTypes.MissionPolicy);
        private readonly QueuedNotificationPolicy _collectablesPolicy = new QueuedNotificationPolicy(_maximumNotifications, CashmanNotificationPolicyTypes.CollectablesPolicy);

        #region Constructor

        public CashmanNotificationsModel()
        {
            // Both events call the same handler, which reads IsEnabled at that moment instead of
            // assuming which event fired.
            Enabled += OnEnableChanged;
            Disabled += OnEnableChanged;
        }

        #endregion

        #region ICashmanNotificationsModel

        public uint MaximumNotifications { get {return _maximumNotifications; } }

        /// <summary>
        /// Updated only from the Enabled and Disabled events through OnEnableChanged.
        /// </summary>
        public BindableProperty<bool> AreNotificationsEnabled { get { return _notificationsAreEnabled; } }

        /// <summary>
        /// Hook called by the base model; it registers all five policies, including the
        /// collectables one used by box-delivery notifications built outside this class.
        /// </summary>
        protected override void AddPolicies()
        {
            AddPolicy(_otherPlayerPolicy);
            AddPolicy(_currentGameJackpotPolicy);
            AddPolicy(_piggyBankPolicy);
            AddPolicy(_missionPolicy);
            AddPolicy(_collectablesPolicy);
        }

        private void OnEnableChanged()
        {
            _notificationsAreEnabled.Set(IsEnabled);
        }

        public void ShowJackpotQualifyingNotification(bool isQualifying)
        {
            Queue(new CashmanJackpotQualifyingNotification(isQualifying));
        }

        public void ShowJackpotWinNotification(IWinInfoNotification winInfoNotification)
        {
            Queue(new CashmanJackpotWinNotification(winInfoNotification));
        }

        public void ShowJackpotDisabledNotification(IGameConfiguration game)
        {
            // Only GameId is kept from the configuration, so game must not be null.
            Queue(new CashmanJackpotDisabledNotification(game.GameId));
        }

        public void ShowBonusWinNotification(IRewardBonusWinInfo rewardBonusWinInfo)
        {
            Queue(new BonusWinNotification(rewardBonusWinInfo));
        }

        public void ShowMissionNotification(bool isObjectiveCompleted)
        {
            Queue(new CashmanMissionNotification(isObjectiveCompleted));
        }

        public void ShowPiggyBankNotification(string currentPercentageBalance)
        {
            Queue(new CashmanPiggyBankNotification(currentPercentageBalance));
        }

        public void ClearCurrentSlotNotifications()
        {
            // Clears only the unique current-game slot, which is where qualifying and disabled
            // jackpot notices go; the four queues are left alone.
            _currentGameJackpotPolicy.ClearNotifications();
        }

        #endregion
    }

}
