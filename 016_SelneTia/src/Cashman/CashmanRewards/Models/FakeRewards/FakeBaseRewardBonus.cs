using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models.FakeRewards
{
    public abstract class FakeBaseRewardBonus : IRewardBonus
    {
        /// <summary>
        /// These two static prize objects are created once and shared by every subclass instance,
        /// so any subclass can use them in SetUpPrizes.
        /// </summary>
        protected static ICoinRewardPrizeValue vaultPrice = new FakeVaultPrize(10000000, 1);
        protected static ICoinRewardPrizeValue commonPrice = new FakeCommonPrize(10000, 1);

        public FakeBaseRewardBonus()
        {
            Id = 1337;
            TypeString = string.Empty;
            Amount = 0;
            DisplayName = string.Empty;
            LoyaltyMultipliers = null;
            IsCollected = true;
            NotificationText = string.Empty;
            NotificationProfile = string.Empty;
            NotificationRef = string.Empty;
            TimeLeft = 0;
            ReceivedAt = DateTime.Now;
            ExpirationDate = DateTime.Now;
            HasExpired = false;
            // The remaining time is a fixed ten seconds, unrelated to ExpirationDate.
            TimeRemaining = TimeSpan.FromSeconds(10);
            RecurrenceInterval = 0;
            // This virtual call runs inside the base constructor. An override therefore sees the
            // subclass's field initializers but not anything its own constructor body assigns.
            SetUpPrizes();
        }

        public int Id { get; private set; }
        public string BannerText { get; }

        public string TypeString { get; private set; }
        public BonusType Type { get; protected set; }
        public long Amount { get; private set; }
        public string DisplayName { get; private set; }
        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get; private set; }

        public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers
        {
            // Each read returns a new empty list, so callers never share or see changes in it.
            get { return new List<ILeaguesMultiplier>(); }
        }

        public bool IsCollected { get; private set; }
        public string NotificationText { get; protected set; }
        public string LocalisedNotificationText { get; private set; }
        public string NotificationProfile { get; private set; }
        public string NotificationTitle { get; protected set; }
        public string LocalisedNotificationTitle { get; private set; }
        public string NotificationRef { get; private set; }
        public int? TimeLeft { get; private set; }
        public DateTime ReceivedAt { get; private set; }
        public DateTime ExpirationDate { get; private set; }
        public bool HasExpired { get; private set; }
        public TimeSpan TimeRemaining { get; private set; }
        public int RecurrenceInterval { get; private set; }
        public IEnumerable<ICoinRewardPrizeValue> Prizes { get; protected set; }

        public IEnumerable<ICoinRewardPrizeValue> CollectedPrizes { get; protected set; }

        protected virtual void SetUpPrizes()
        {
        }
    }
}
