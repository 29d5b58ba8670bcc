/*
 * Injects a hard-coded daily reward bonus into the model's DailyReward through FakeReward. Each
 * command call constructs a new FakeDailyBonus, which fills an 18-entry prize list and picks one
 * of its first two entries as the collected prize, using a static counter shared by all instances.
 * It also stamps a local receipt time and an expiry five seconds later. The nested prize classes
 * return fixed coin and vault amounts, and most other bonus members return empty strings, zero or
 * null.
 */
using System;
using System.Collections.Generic;
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Debug;

namespace SelneTia.JalraTo.Debug.Commands.Rewards
{
    public class FakeDailyRewardDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "FakeDailyReward")]
        public void FakeDailyReward()
        {
            var fake = Locator.Get<CashmanRewardsModel>();
            // Each call builds a new bonus, advancing the shared counter and so switching which
            // prize the next call collects.
            fake.DailyReward.FakeReward(new FakeDailyBonus());
        }

        class FakeDailyBonus : IDailyRewardBonus
        {
            /// <summary>
            /// Shared by all FakeDailyBonus instances and incremented before it is used, so the
            /// first bonus sees 1.
            /// </summary>
            static int counter = 0;

            List<ICoinRewardPrizeValue> _prizes;
            List<ICoinRewardPrizeValue> _collectedPrizes;
            ICoinRewardPrizeValue _prize;

            DateTime _receivedAt;
            DateTime _expirationDate;

            public FakeDailyBonus()
            {
                _receivedAt = DateTime.Now;
                // Read from DateTime.Now separately from _receivedAt, so the gap is five seconds
                // plus the time between the two reads.
                _expirationDate = DateTime.Now.AddSeconds(5);

                counter++;

                // Index 1 holds the only VaultPrize; Prizes exposes all 18 entries, but only
                // indices 0 and 1 can become the collected prize.
                _prizes = new List<ICoinRewardPrizeValue>
                    {
                        new CommonPrize(),
                        new VaultPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                        new CommonPrize(),
                    };

                // counter%2 alternates 1, 0, 1: the first bonus collects the VaultPrize at index
                // 1, the second the CommonPrize at index 0, the third the VaultPrize again.
                _prize = _prizes[counter%2];
                _collectedPrizes = new List<ICoinRewardPrizeValue>{_prize};
            }

            #region IBaseBonus implementation

            public BonusType Type { get { return BonusType.DailyRewardBonus; } }
            public int RecurrenceInterval { get { return 0; } }

            #endregion

            #region IRewardBonus implementation

            public IEnumerable<ICoinRewardPrizeValue> Prizes { get { return _prizes; } }
            public IEnumerable<ICoinRewardPrizeValue> CollectedPrizes { get { return _collectedPrizes; } }

            public string NotificationProfile { get { return string.Empty; } }
            /// <summary>
            /// Nullable, but this bonus gives 0, never null.
            /// </summary>
            public int? TimeLeft { get { return 0; } }
            public DateTime ReceivedAt { get { return _receivedAt; } }
            public DateTime ExpirationDate { get { return _expirationDate; } }
            public int Id { get { return default(int); } }
            public long Amount { get { return default(long); } }
            public string DisplayName { get { return string.Empty; } }

            /// <summary>
            /// Returns null rather than an empty sequence; LeaguesMultipliers does the same.
            /// </summary>
            public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get { return null; } }

            public bool IsCollected { get { return false; } }
            public string NotificationText { get { return string.Empty; } }
            public bool HasExpired { get { throw new NotImplementedException(); } }
            public TimeSpan TimeRemaining { get { throw new NotImplementedException(); } }
            public string TypeString { get { return string.Empty; } }
            public string NotificationTitle { get { return string.Empty; } }
            public string NotificationRef { get { return string.Empty; } }
            public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers { get { return null; } }
            public string LocalisedNotificationText { get { return string.Empty; } }
            public string LocalisedNotificationTitle { get { return string.Empty; } }
            public string BannerText { get { return string.Empty; } }

            #endregion
        }

        /// <summary>
        /// Coin prize with Value 500 and MultipliedValue 2000; ShowWinPopup stays false since
        /// nothing sets it.
        /// </summary>
        class CommonPrize : ICoinRewardPrizeValue
        {
            public long Value { get { return 500; } set { throw new NotImplementedException(); } }
            public long MultipliedValue { get { return 2000; } }
            public RewardPrizeType Type { get { return RewardPrizeType.Coins; } }
            public bool ShowWinPopup { get; private set; }
        }

        /// <summary>
        /// Vault prize with Value 100000, MultipliedValue 200000, IncrementPerMinuteMin 10 and
        /// MaxBalance 2000000.
        /// </summary>
        class VaultPrize : IVaultRewardPrizeValue
        {
            public long Value { get { return 100000; } set { throw new NotImplementedException(); } }
            public long MultipliedValue { get { return 200000; } }
            public RewardPrizeType Type { get { return RewardPrizeType.Vault; } }
            public bool ShowWinPopup { get; private set; }
            public int Id { get { throw new NotImplementedException(); } }
            public long IncrementPerMinuteMin { get { return 10; } }
            public long MaxBalance { get { return 2000000; } }
            public DateTime ReceivedAt { get { return _receivedAt; } set { throw new NotImplementedException(); } }

            /// <summary>
            /// Captured in UTC when the prize is constructed, while the bonus's own dates come from
            /// local DateTime.Now.
            /// </summary>
            private DateTime _receivedAt = DateTime.UtcNow;
        }
    }
}
