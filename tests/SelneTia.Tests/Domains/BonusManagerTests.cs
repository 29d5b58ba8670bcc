/*
 * Drives BonusManager with bonuses parsed from status-reply JSON. PopulateStore replaces the whole
 * store, and UpdateStore merges by bonus type or, for vault pushes, by vault id. The typed queries
 * report readiness, claim state, timers and levels. BonusDataUpdated fires on each populate.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Bonuses.v2;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// The bonus manager as CoreTechContext makes it, fed the bonuses the server's status reply
    /// carries.
    /// </summary>
    public class BonusManagerTests
    {
        /// <summary>
        /// Left without its closing brace so each test appends time_left, collected or just "}".
        /// </summary>
        private const string Time = "{'id': 1, 'type': 'time_bonus', 'amount': 2500, 'bars_count': 4, 'recurrence_interval': 3600";
        private const string Cashback = "{'id': 2, 'type': 'cashback_bonus', 'amount': 100, 'min_value': 100, 'max_value': 1000}";

        /// <summary>
        /// Wraps the given items in a status reply with a 'bonuses' array and requires a clean
        /// parse; no arguments gives an empty array.
        /// </summary>
        private static IEnumerable<IBonus> Bonuses(params string[] bonuses)
        {
            ParseException ex;
            var status = Factory<IBonusesStatus>.Deserialize(("{'bonuses': [" + string.Join(",", bonuses) + "]}").Replace('\'', '"'), out ex);
            Assert.Null(ex);
            return status.Bonuses;
        }

        [Fact]
        public void ATimeBonusIsReadyWhenItsTimeComesAndThenCountsDownToTheNext()
        {
            var manager = new BonusManager();
            var updates = 0;
            manager.BonusDataUpdated += () => updates++;

            // With time_left 0 the bonus is ready and its claim level is the full bars_count of 4.
            manager.PopulateStore(Bonuses(Time + ", 'time_left': 0}"));
            Assert.True(manager.IsBonusReady<ITimeBonus>());
            var bonus = manager.GetBonusWithType<ITimeBonus>();
            Assert.True(bonus.GetCanClaim());
            Assert.Equal(4, bonus.GetCurrentClaimLevel());

            // Collected: the server starts the next interval, 10 of its 60 minutes gone.
            manager.PopulateStore(Bonuses(Time + ", 'time_left': 3000, 'collected': true}"));
            Assert.False(manager.IsBonusReady<ITimeBonus>());
            bonus = manager.GetClaimedBonusWithType<ITimeBonus>();
            // The range allows for time passing between the read and the check.
            Assert.InRange(bonus.GetTimeRemaining().TotalSeconds, 2999, 3000);
            Assert.False(bonus.GetCanClaim());
            Assert.Equal(0, bonus.GetCurrentClaimLevel());
            // 3600 s over 4 bars gives 900 s per bar. 600 s have gone, so no bar is complete
            // (level 0) and 900 - 600 = 300 s remain in it.
            Assert.InRange(bonus.GetCurrentClaimLevelRemainingTime().TotalSeconds, 299, 300);
            // One update for each PopulateStore call.
            Assert.Equal(2, updates);
        }

        [Fact]
        public void UpdateMergesByTypePopulateReplacesAndCashbackNeedsMoreThanTheMinimum()
        {
            var manager = new BonusManager();
            manager.PopulateStore(Bonuses(Time + "}", Cashback));

            var cashback = manager.GetBonusWithType<ICashbackBonus>();
            // min_value is 100. At 101, one above it, collecting is allowed, and a fresh lookup
            // sees the balance set through the earlier reference.
            Assert.False(cashback.GetCanCollect());
            cashback.SetBalance(101);
            Assert.True(cashback.GetCanCollect());
            Assert.Equal(101, manager.GetBonusWithType<ICashbackBonus>().GetBalance());

            // The update carries only the time bonus, which now has 60 s left. The cashback bonus,
            // absent from it, stays.
            manager.UpdateStore(Bonuses(Time + ", 'time_left': 60}"));
            Assert.True(manager.HasBonusOfType<ICashbackBonus>());
            Assert.False(manager.IsBonusReady<ITimeBonus>());
            // Populate keeps only what it is given, so the cashback bonus is gone.
            manager.PopulateStore(Bonuses(Time + "}"));
            Assert.False(manager.HasBonusOfType<ICashbackBonus>());
            Assert.Null(manager.GetBonus(BonusType.CashbackBonus));

            // An empty list clears the store; a missing bonus is neither ready nor claimed.
            manager.PopulateStore(Bonuses());
            Assert.Null(manager.GetBonus(BonusType.TimeBonus));
            Assert.False(manager.IsBonusReady<ITimeBonus>());
            Assert.False(manager.IsBonusClaimed<ITimeBonus>());
        }

        [Fact]
        public void VaultPushesRefreshOnlyTheVaultPrizeWithTheirId()
        {
            var manager = new BonusManager();
            manager.PopulateStore(Bonuses("{'id': 3, 'type': 'instant_reward_bonus', 'time_left': 0, 'recurrence_interval': 86400, 'prizes': [" +
                "{'type': 'coins', 'value': 500, 'multiplied_value': 1000}," +
                "{'type': 'vault', 'value': {'id': 7, 'value': 100, 'multiplied_value': 200, 'increment_per_minute_min': 0, 'max_balance': 5000}}]}"));

            ParseException ex;
            var push = Factory<IRewardBonusInfoNotification>.Deserialize(
                "{\"vault_instances\": [{\"id\": 7, \"value\": 900}, {\"id\": 8, \"value\": 5}], \"prizes\": []}", out ex);
            // Only vault id 7 is in the store, so its value goes from 100 to 900; id 8 is ignored
            // and the coins prize keeps 500.
            manager.UpdateStore(push.VaultInstances);

            var bonus = manager.GetBonusWithType<IInstantRewardBonus>();
            Assert.Equal(new long[] { 500, 900 }, bonus.Prizes.Select(p => p.Value));
            Assert.Equal(900, bonus.GetMaxVaultCoinValue());
            // The coins prize's multiplier is 1000 / 500 = 2.
            Assert.Equal(2, bonus.Prizes.First().GetMultiplier());
        }
    }
}
