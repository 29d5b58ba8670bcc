using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Mvp.Models;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Rewards
{
    /// <summary>
    /// A reward presenter in the program as the Player starts it (bootstrapper, CoreTech, the main
    /// scene's ApplicationModelLocator, install and init) against the server stand-in, whose player
    /// has 3000 multiplier xp (levels x1, x1.5, x2 at 0, 1000, 5000) and wins the daily wheel's 5000.
    /// </summary>
    [Collection("Engine")]
    public class RewardPresenterTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "rewards-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        private readonly Player _player;

        public RewardPresenterTests()
        {
            Engine.Reset();
            ProcessStatics.Forget();
            FileManagerFactory.WipeAllPersistentData();
            _server = EngineLoop.Server(Path.Combine(_home, "data"));
            _server.State.User["reward_multiplier_info"] = JsonNode.Parse("{\"multiplier\": 1.5, \"xp\": 3000}");
            _server.State.Bonuses.Cast<JsonObject>().Single(b => (string)b["type"] == "daily_reward_bonus")["won_prize"] = 4;
            _server.Start();
            _player = EngineLoop.StartPlayer(_home, _server);
        }

        public void Dispose()
        {
            _server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            AndroidJavaObject.JavaSide = null;
            Directory.Delete(_home, true);
        }

        [Fact]
        public void ACollectedDailyWheelIsSplitOverTheMultipliersReachedAndAddedToTheShownBalance()
        {
            Assert.True(_player.RunUntil(() => _server.State.Inits == 1, 15f));
            var locator = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>();
            Assert.True(_player.RunUntil(() => locator.Get<ICashmanRewardsModel>().DailyReward.Bonus.Value != null, 5f));
            var presenter = new GameObject("DailyWheel").AddComponent<DailyRewardPresenter>();

            bool? collected = null;
            presenter.CollectBonus(() => collected = true, () => collected = false);
            Assert.True(_player.RunUntil(() => collected.HasValue, 5f));
            Assert.True(collected.Value);
            Assert.Equal(5000, presenter.LastCoinReward);
            Assert.False(presenter.LastWinWasVault);

            // 3000 xp reaches x1 and x1.5: the win is the top band, the lower one scaled down.
            var bands = presenter.GetRewardBands();
            Assert.Equal(new[] { "x1", "x1.5" }, bands.Select(band => band.Multiplier));
            Assert.Equal(new[] { 3333L, 5000L }, bands.Select(band => band.Coins));

            var wallet = locator.Get<WalletModel>();
            var shown = wallet.DisplayBalance.Value;
            presenter.DisplayWin();
            Assert.Equal(shown + 5000, wallet.DisplayBalance.Value);

            // Collected again before its interval is over: the server refuses, the player is
            // shown the invalid-bonus error, and dismissing it reports the failure.
            collected = null;
            var errors = locator.Get<ErrorModel>();
            presenter.CollectBonus(() => collected = true, () => collected = false);
            Assert.True(_player.RunUntil(() => errors.Any(), 5f));
            Assert.True(errors.Peek().IsEqual(Error.InvalidBonus));
            Assert.Null(collected);
            errors.Pop().CallBack();
            Assert.False(collected);
        }
    }
}
