/*
 * Injects a hard-coded turbo reward bonus into the model's TurboReward through FakeReward. Every
 * call constructs a FakeTurboBonus holding a two-entry prize list, a CommonPrize followed by a
 * VaultPrize. A static counter shared by all instances selects which of the two is collected, so
 * the first call collects the vault prize, the next the coin prize, and so on. Receipt time is
 * local construction time and expiry is five seconds later. Prize amounts are fixed, and most
 * other members return empty strings, zero or null.
 */
using System;
using System.Collections.Generic;
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Debug;

namespace SelneTia.JalraTo.Debug.Commands.Rewards
{
    public class FakeTurboRewardDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "FakeTurboReward")]
        public void FakeTurboReward()
        {
            var fake = Locator.Get<CashmanRewardsModel>();
            fake.TurboReward.FakeReward(new FakeTurboBonus());
        }

        class FakeTurboBonus : ITurboRewardBonus
        {
            /// <summary>
            /// Shared across all FakeTurboBonus instances and bumped before indexing, so the first
            /// bonus reads 1.
            /// </summary>
            static int counter = 0;

            List<ICoinRewardPrizeValue> _prizes;
            List<ICoinRewardPrizeValue> _collectedPrizes;
            ICoinRewardPrizeValue _prize;

            DateTime _receivedAt;
            DateTime _expirationDate;

            public FakeTurboBonus()
            {
                _receivedAt = DateTime.Now;
                // Computed from its own DateTime.Now read, so it lands five seconds plus the time
                // between reads after _receivedAt.
                _expirationDate = DateTime.Now.AddSeconds(5);

                counter++;

                _prizes = new List<ICoinRewardPrizeValue> { new CommonPrize(), new VaultPrize() };
                // counter%2 gives 1 on odd calls, selecting the VaultPrize, and 0 on even calls,
                // selecting the CommonPrize.
                _prize = _prizes[counter%2];
                _collectedPrizes = new List<ICoinRewardPrizeValue>{_prize};
            }

            #region IBaseBonus implementation

            public BonusType Type { get { return BonusType.TurboRewardBonus; } }
            public int RecurrenceInterval { get { return 0; } }

            #endregion

            #region IRewardBonus implementation

            public IEnumerable<ICoinRewardPrizeValue> Prizes { get { return _prizes; } }
            public IEnumerable<ICoinRewardPrizeValue> CollectedPrizes { get { return _collectedPrizes; } }

            /// <summary>
            /// Declared nullable, but this bonus returns 0, never null.
            /// </summary>
            public int? TimeLeft { get { return 0; } }
            public DateTime ReceivedAt { get { return _receivedAt; } }
            public DateTime ExpirationDate { get { return _expirationDate; } }
            public string NotificationProfile { get { return string.Empty; } }

            public int Id { get { return default(int); } }
            public long Amount { get { return default(long); } }
            public string DisplayName { get { return string.Empty; } }

            /// <summary>
            /// Gives null instead of an empty sequence, as LeaguesMultipliers does.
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
        /// Coin prize with Value and MultipliedValue both 1000; ShowWinPopup remains false since
        /// the class never sets it.
        /// </summary>
        class CommonPrize : ICoinRewardPrizeValue
        {
            public long Value { get { return 1000; } set { throw new NotImplementedException(); } }
            public long MultipliedValue { get { return 1000; } }
            public RewardPrizeType Type { get { return RewardPrizeType.Coins; } }
            public bool ShowWinPopup { get; private set; }
        }

        /// <summary>
        /// Vault prize with Value and MultipliedValue both 1000000, IncrementPerMinuteMin 10 and
        /// MaxBalance 2000000.
        /// </summary>
        class VaultPrize : IVaultRewardPrizeValue
        {
            public long Value { get { return 1000000; } set { throw new NotImplementedException(); } }
            public long MultipliedValue { get { return 1000000; } }
            public RewardPrizeType Type { get { return RewardPrizeType.Vault; } }
            public bool ShowWinPopup { get; private set; }
            public int Id { get { throw new NotImplementedException(); } }
            public long IncrementPerMinuteMin { get { return 10; } }
            public long MaxBalance { get { return 2000000; } }
            public DateTime ReceivedAt { get { return _receivedAt; } set { throw new NotImplementedException(); } }

            /// <summary>
            /// Recorded in UTC when the prize object is created, whereas the bonus dates use local
            /// time.
            /// </summary>
            private DateTime _receivedAt = DateTime.UtcNow;
        }
    }
}
