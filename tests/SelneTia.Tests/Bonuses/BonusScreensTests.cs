using System.Linq;
using System.Text.Json.Nodes;
using JalraTo.Mvp.Models.LevelUp;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common;
using JalraTo.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.VisualStateMachine;
using UnityEngine;
using Xunit;

namespace SelneTia.Tests.Bonuses
{
    /// <summary>
    /// The lobby's bonus screens from the start (LobbyOnServer), each from the lobby and back: the
    /// daily wheel it opens on entry, a manual bonus a push grants, a reward of the rewards popup,
    /// a vault prize and its popup, a collect the server refuses and the console's Facebook-connect bonus.
    /// The server's player starts with 50000.
    /// </summary>
    [Collection("Engine")]
    public class BonusScreensTests : IClassFixture<LobbyOnServer>
    {
        private readonly LobbyOnServer _lobby;

        public BonusScreensTests(LobbyOnServer lobby)
        {
            _lobby = lobby;
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 20f));
        }

        [Fact]
        public void TheWheelTheLobbyOpensSpinsAndItsCollectRaisesTheServerAndShownBalancesByThePrize_AndIsNotOfferedAgain()
        {
            // The wheel pays its first prize; the lobby's queue went on to turn the UI back on.
            Assert.Equal(1000, _lobby.WheelPrize);
            Assert.Equal(_lobby.BalanceBeforeWheel + 1000, _lobby.BalanceAfterWheel);
            Assert.Equal(_lobby.ShownBeforeWheel + 1000, _lobby.ShownAfterWheel);

            // Back in the lobby from the rewards popup, the collected wheel does not open again.
            _lobby.Tap("CashmanRewardsButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Shows("CashmanRewardsPopup"), 10f));
            _lobby.Tap("CloseButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 10f));
            _lobby.Player.RunUntil(() => _lobby.Shows("DailyWheelRewardPopup"), 3f);
            Assert.False(_lobby.Shows("DailyWheelRewardPopup"));
        }

        [Fact]
        public void AManualBonusPushOpensItsPopup_WhoseCollectRaisesBothBalances_AndTheCollectedBonusIsNotOfferedAgain()
        {
            var before = _lobby.Server.State.Balance;
            _lobby.Push("manual_bonus");
            _lobby.Tap("CollectButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 15f));
            Assert.Equal(before + 2500, _lobby.Server.State.Balance);
            Assert.Equal(_lobby.Server.State.Balance, _lobby.Bar);
            Assert.Equal(_lobby.Server.State.Balance, _lobby.ConsoleDisplayBalance());

            // Nothing is left of it to collect, on the server or in the model the lobby reads.
            Assert.Equal(0, StandIn.Server.ServerState.ToLong(ServerBonus("manual_other_bonus")["amount"]));
            Assert.Null(_lobby.Locator.Get<ICashmanBonusModel>().ManualOtherBonus.Value);
        }

        [Fact]
        public void ARewardCollectedFromTheRewardsPopupShowsItsCoins_RaisesBothBalances_AndIsNotReadyAgain()
        {
            var before = _lobby.Server.State.Balance;
            _lobby.Tap("CashmanRewardsButton");
            // The instant reward is ready: its notice shows once the popup has its model.
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("InstantBonusCollectAvailable") != null, 15f));
            _lobby.Tap("InstantBonusCollectButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Shows("CoinRewardPopup"), 15f));
            Assert.True(_lobby.Player.RunUntil(() => !_lobby.Shows("CoinRewardPopup"), 15f));
            Assert.Equal(before + 500, _lobby.Server.State.Balance);
            // Back in the rewards popup, it shows the server's balance; so do the lobby's bar
            // and the console.
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Wallet.DisplayBalance.Value == _lobby.Server.State.Balance, 5f));
            Assert.Null(GameObject.Find("InstantBonusCollectAvailable"));
            _lobby.Tap("CloseButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 10f));
            Assert.Equal(_lobby.Server.State.Balance, _lobby.Bar);
            Assert.Equal(_lobby.Server.State.Balance, _lobby.ConsoleDisplayBalance());
        }

        [Fact]
        public void AVaultPrizeCollectedFromTheRewardsPopupOpensItsVaultPopup_WhoseCollectShowsTheRaisedBalance()
        {
            // The turbo reward's prize is a vault: the server pays it on the collect, the vault
            // popup counts it up, and its collect goes back to the rewards popup.
            var before = _lobby.Server.State.Balance;
            _lobby.Tap("CashmanRewardsButton");
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("TurboBonusCollectAvailable") != null, 15f));
            _lobby.Tap("TurboBonusCollectButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Shows("VaultCollectPopup"), 15f));
            Assert.Equal(before + 2000, _lobby.Server.State.Balance);
            _lobby.Tap("JackpotCollectButton");
            Assert.True(_lobby.Player.RunUntil(() => !_lobby.Shows("VaultCollectPopup") && _lobby.Shows("CashmanRewardsPopup"), 15f));
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Wallet.DisplayBalance.Value == _lobby.Server.State.Balance, 5f));
            _lobby.Tap("CloseButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 10f));
        }

        [Fact]
        public void ALevelUpPushedInTheLobbyPlaysOnTheLobbysBar_AndTheGameThenEnteredNeitherShowsNorPaysItAgain_AndTheConsolesLevelUpLetsTheLobbysQueueGoOn()
        {
            var before = _lobby.Server.State.Balance;
            var shownInLobby = _lobby.Bar;
            _lobby.Push("level_up");
            var levelUp = _lobby.Locator.Get<ICashmanLevelUpModel>();
            Assert.True(_lobby.Player.RunUntil(() => levelUp.CurrentLevelUpReward != null, 10f));
            // The lobby's experience bar plays the level-up: its notification, and its first coin
            // at the bar shows the reward.
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("LevelUpNotification(Clone)") != null, 10f));
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Bar == shownInLobby + 5000, 10f));
            // Outside a game no bet is unlocked; the reward is level 2's coins, paid by the server.
            Assert.False(levelUp.CurrentLevelUpReward.HasUnlockedBet);
            Assert.Equal(5000, levelUp.CurrentLevelUpReward.Coins);
            Assert.Equal(before + 5000, _lobby.Server.State.Balance);

            // A second level-up in the same visit, once the first has played, adds only its own
            // reward (level 3's) to the shown balance, which stays the server's.
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("LevelUpNotification(Clone)") == null, 15f));
            _lobby.Push("level_up_3");
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("LevelUpNotification(Clone)") != null, 10f));
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("LevelUpNotification(Clone)") == null, 15f));
            Assert.Equal(10000, levelUp.CurrentLevelUpReward.Coins);
            Assert.Equal(before + 15000, _lobby.Server.State.Balance);
            Assert.Equal(_lobby.Server.State.Balance, _lobby.Bar);

            // The game then entered has no level-up waiting: no popup, no second payment.
            _lobby.Tap("tile_gold_rush_1x1(Clone)");
            _lobby.Tap("BetButton(Clone)");
            Assert.True(_lobby.Player.RunUntil(() => Object.FindObjectOfType<VisualStateMachineBehaviour>().CurrentState.Name == "Game", 30f));
            _lobby.Player.RunUntil(() => _lobby.Shows("LevelUp"), 5f);
            Assert.False(_lobby.Shows("LevelUp"));
            Assert.Equal(before + 15000, _lobby.Server.State.Balance);
            Assert.Equal(_lobby.Server.State.Balance, _lobby.Wallet.DisplayBalance.Value);

            _lobby.Tap("HomeButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 20f));

            // The console's level-up (to level 4) holds the lobby's queue only while its animation
            // plays: a lobby action queued meanwhile runs once it ends.
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("CashmanRewardsButton") != null && _lobby.InLobby, 20f));
            _lobby.Player.Type("\"Level Up\" LevelUp");
            Assert.True(_lobby.Player.RunUntil(() => levelUp.LevelUpAnimationPlaying, 10f));
            var ran = false;
            _lobby.Locator.Get<ActionsModel>().AddAction(new ExecuteMethodAction(() => ran = true));
            Assert.True(_lobby.Player.RunUntil(() => ran, 20f));
            Assert.False(levelUp.LevelUpAnimationPlaying);
        }

        [Fact]
        public void ACollectTheServerRefusesShowsTheErrorAlert_WhoseButtonClosesThePopup_AndLeavesTheServerAndShownBalances()
        {
            // The server withdraws the pushed bonus before the player collects it.
            _lobby.Push("manual_bonus");
            lock (_lobby.Server.State)
            {
                ServerBonus("manual_other_bonus")["amount"] = 0;
            }
            var before = _lobby.Server.State.Balance;
            var errors = _lobby.Locator.Get<ICashmanErrorModel>();
            Assert.True(_lobby.Player.RunUntil(() => errors.Any() && GameObject.Find("ErrorContinueButton") != null, 15f));
            Assert.True(errors.Peek().IsEqual(Error.InvalidBonus));
            _lobby.Tap("ErrorContinueButton");
            _lobby.Tap("CollectButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 15f));
            Assert.Equal(before, _lobby.Server.State.Balance);
            Assert.Equal(before, _lobby.Bar);
        }

        [Fact]
        public void TheFacebookConnectBonusTheLobbyOffersIsCollectedByItsPopup_WithNoError()
        {
            // The console's fake bonus (1000) is offered by the lobby; its popup collects that one,
            // not the server's (5000), and goes back to the lobby.
            var before = _lobby.Server.State.Balance;
            _lobby.Player.Type("Bonuses FacebookConnect");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Shows("FacebookBonusPopup"), 15f));
            _lobby.Tap("CollectButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 15f));
            Assert.False(_lobby.Locator.Get<ICashmanErrorModel>().Any());
            Assert.Equal(before, _lobby.Server.State.Balance);
            Assert.Equal(before, _lobby.Bar);
        }

        private JsonObject ServerBonus(string type)
        {
            return _lobby.Server.State.Bonuses.Cast<JsonObject>().Single(bonus => (string)bonus["type"] == type);
        }
    }
}
