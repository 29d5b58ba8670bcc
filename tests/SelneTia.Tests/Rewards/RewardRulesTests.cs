using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.Tests.Domains;
using Xunit;

namespace SelneTia.Tests.Rewards
{
    /// <summary>
    /// The rules the reward presenters count with: the multiplier levels the player's xp reaches,
    /// and the coins a collected reward bonus is worth.
    /// </summary>
    [Collection("Engine")]
    public class RewardRulesTests
    {
        private static IRewardBonus Bonus(string prizes, string collected)
        {
            return ServerData.Read<IBonusesStatus>("{'bonuses': [{'id': 3, 'type': 'instant_reward_bonus', 'time_left': 0, " +
                "'recurrence_interval': 86400, 'prizes': [" + prizes + "], 'collected_prizes': [" + collected + "]}]}").Bonuses.Cast<IRewardBonus>().Single();
        }

        private static string Vault(int value, int multiplied, int cap)
        {
            return "{'type': 'vault', 'value': {'id': 7, 'value': " + value + ", 'multiplied_value': " + multiplied +
                ", 'increment_per_minute_min': 10, 'max_balance': " + cap + "}}";
        }

        [Fact]
        public void MultiplierLevelsComeFromInitAndThePlayersXpPlacesItAmongThem()
        {
            using (var server = new RewardServer())
            {
                var multiplier = new CashmanRewardMultiplier(server.Context.Router);

                server.Init(3000);
                Assert.Equal(new[] { 1f, 1.5f, 2f }, multiplier.Levels.Select(level => level.Multiplier));
                Assert.Equal(new[] { 1f, 1.5f }, multiplier.MultiplierLevelsAchieved.Select(level => level.Multiplier));
                Assert.Equal(0.5f, multiplier.CurrentLevelProgress);

                // Past the top level: all achieved, no next level, the bar full.
                server.Init(6000);
                Assert.Equal(3, multiplier.MultiplierLevelsAchieved.Count);
                Assert.Null(multiplier.NextLevel);
                Assert.Equal(1f, multiplier.CurrentLevelProgress);
            }
        }

        [Fact]
        public void AWinIsTheMultipliedValueOfEveryCollectedPrizeAndAVaultStopsAtItsCap()
        {
            const string coins = "{'type': 'coins', 'value': 500, 'multiplied_value': 1000}";

            var bonus = Bonus(coins + "," + Vault(100, 200, 5000), coins + "," + Vault(100, 200, 5000));
            Assert.Equal(1200, bonus.AccumulatedCoinPrize());
            Assert.True(bonus.LastWinWasVault());
            Assert.Equal(100, bonus.MaxVaultCoinValue());

            // A vault past its cap shows the cap, and multiplied in the prize's own ratio.
            bonus = Bonus(coins + "," + Vault(900, 1800, 400), coins);
            Assert.Equal(1000, bonus.AccumulatedCoinPrize());
            Assert.False(bonus.LastWinWasVault());
            Assert.Equal(400, bonus.MaxVaultCoinValue());
            Assert.Equal(800, bonus.MaxMultipliedVaultCoinValue());

            // Nothing collected yet: nothing won.
            bonus = Bonus(coins, "");
            Assert.Equal(0, bonus.AccumulatedCoinPrize());
            Assert.Equal(0, bonus.MaxVaultCoinValue());
        }
    }
}
