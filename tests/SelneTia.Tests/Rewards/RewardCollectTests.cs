using System.Linq;
using System.Text.Json.Nodes;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using UnityEngine;
using Xunit;

namespace SelneTia.Tests.Rewards
{
    /// <summary>
    /// The rewards model as a model locator creates it, collecting a reward bonus from the server
    /// stand-in. (The program's ApplicationModelLocator and the reward presenters on it wait on the
    /// MVP base; this locator holds the one line of it that creates the rewards model.)
    /// </summary>
    [Collection("Engine")]
    public class RewardCollectTests
    {
        private class RewardsLocator : ModelLocator
        {
            protected override void CreateModels()
            {
                AddModel(new CashmanRewardsModel());
            }
        }

        [Fact]
        public void ACollectedDailyWheelCountsThePrizeTheServerPaid()
        {
            using (var server = new RewardServer())
            {
                ApplicationConfigurationStorage.Instance.SetCoreTechContext(server.Context);
                var rewards = new GameObject("Models").AddComponent<RewardsLocator>().Get<ICashmanRewardsModel>();
                server.Init(3000);
                server.Server.State.Bonuses.Cast<JsonObject>().Single(b => (string)b["type"] == "daily_reward_bonus")["won_prize"] = 4;
                var balance = server.Server.State.Balance;

                IBonusesCollectedData collected;
                Assert.Null(RewardServer.Run(rewards.DailyReward.CollectBonus(), out collected));
                Assert.Equal(5000, rewards.DailyReward.LastCoinReward);
                Assert.False(rewards.DailyReward.LastWinWasVault);
                Assert.Equal(balance + 5000, server.Server.State.Balance);
                Assert.Equal(new[] { 1f, 1.5f }, rewards.RewardMultiplier.MultiplierLevelsAchieved.Select(level => level.Multiplier));
            }
        }
    }
}
