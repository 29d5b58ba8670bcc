using System.Linq;
using System.Text.Json.Nodes;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Data.DeviceInformation;
using SelneTia.JalraTo.Mvp.Models;
using StandIn.Player;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Rewards
{
    /// <summary>
    /// A reward presenter in the main scene as the Player builds it, its models from the scene's
    /// ApplicationModelLocator on the backend context the bootstrapper would store.
    /// </summary>
    [Collection("Engine")]
    public class RewardPresenterTests
    {
        [Fact]
        public void ACollectedDailyWheelIsSplitOverTheMultipliersReachedAndAddedToTheShownBalance()
        {
            using (var server = new RewardServer())
            {
                // Build resources that 016_SelneTia/Resources does not hold yet; the asset model
                // reads them before the locator reaches the rewards model.
                Engine.AddResource("Configuration/CustomDeviceInfoDatabase", ScriptableObject.CreateInstance<CustomDeviceInfoDatabase>());
                Engine.AddResource("resourceFilesList", new TextAsset("{\"Assets\": []}"));
                Engine.AddResource("bundleFilesList", new TextAsset("{\"Assets\": []}"));

                ApplicationConfigurationStorage.Instance.SetCoreTechContext(server.Context);
                Engine.Build(Scenes.BuildMain);
                var presenter = new GameObject("DailyWheel").AddComponent<DailyRewardPresenter>();
                server.Init(3000);
                server.Server.State.Bonuses.Cast<JsonObject>().Single(b => (string)b["type"] == "daily_reward_bonus")["won_prize"] = 4;

                bool? collected = null;
                presenter.CollectBonus(() => collected = true, () => collected = false);
                RewardServer.Frames(() => collected.HasValue);
                Assert.True(collected.Value);
                Assert.Equal(5000, presenter.LastCoinReward);
                Assert.False(presenter.LastWinWasVault);

                // 3000 xp reaches x1 and x1.5: the win is the top band, the lower one scaled down.
                var bands = presenter.GetRewardBands();
                Assert.Equal(new[] { "x1", "x1.5" }, bands.Select(band => band.Multiplier));
                Assert.Equal(new[] { 3333L, 5000L }, bands.Select(band => band.Coins));

                var wallet = Object.FindObjectOfType<ApplicationModelLocator>().Get<WalletModel>();
                var shown = wallet.DisplayBalance.Value;
                presenter.DisplayWin();
                Assert.Equal(shown + 5000, wallet.DisplayBalance.Value);

                // Collected again before its interval is over: the server refuses, the player is
                // shown the invalid-bonus error, and dismissing it reports the failure.
                collected = null;
                var errors = Object.FindObjectOfType<ApplicationModelLocator>().Get<ErrorModel>();
                presenter.CollectBonus(() => collected = true, () => collected = false);
                RewardServer.Frames(() => errors.Any());
                Assert.True(errors.Peek().IsEqual(Error.InvalidBonus));
                Assert.Null(collected);
                errors.Pop().CallBack();
                Assert.False(collected);
            }
        }
    }
}
