// Tests of the lobby's collectables, missions and notifications from the Player's start against the server stand-in.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using SelneTia.Cashman.Models.Missions;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.Tests.Bonuses;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace SelneTia.Tests.Collectables
{
    /// <summary>
    /// From the lobby (LobbyOnServer): the season the preloader loads, a pushed box in the box
    /// inventory opened there and its item counted in the album and shown in its set, duplicates traded for a box from the album's trade button, the running mission whose completed objective pays its reward, a queued win
    /// banner shown and dismissed, the set completed by a box and its reward screen; then the rules they rest on. The server's album holds no
    /// unopened box of its one tier (trade price 2) and three duplicates, so that three of its four
    /// items are enough for the boxes the tests push and trade for, and the last completes its set; its mission's first objective is
    /// completed with 500 coins uncollected.
    /// </summary>
    [Collection("Engine")]
    public class LobbyFeaturesTests : IClassFixture<LobbyOnServer>
    {
        private readonly LobbyOnServer _lobby;

        public LobbyFeaturesTests(LobbyOnServer lobby)
        {
            _lobby = lobby;
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 20f));
        }

        private ICashmanCollectablesModel Collectables
        {
            get { return _lobby.Locator.Get<ICashmanCollectablesModel>(); }
        }

        private int Boxes
        {
            get { return Collectables.CurrentAlbum.Value.UnopenedBoxes.Where(tier => tier.Id == 1).Sum(tier => tier.Count); }
        }

        private int ServerBoxes
        {
            get { return (int)ServerState.ToLong(((JsonObject)_lobby.Server.State.FindAlbumStatus(1)["unopened_boxes"])["1"]); }
        }

        private long ServerDuplicates
        {
            get { return ServerState.ToLong(((JsonObject)_lobby.Server.State.FindAlbumStatus(1)["trading_status"])["duplicate_balance"]); }
        }

        [Fact]
        public void TheSeasonIsLoadedAtStart_AndAPushedBoxShowsInTheInventory_OpensThere_AndItsItemCountsInTheAlbumAndShowsInItsSet()
        {
            // The preloader asked for the season: the album is there before any screen of it.
            Assert.True(Collectables.HasCurrentAlbum);
            Assert.Equal(new[] { "Cherry", "Bell", "Seven", "Bar" }, Collectables.CurrentAlbum.Value.Sets.SelectMany(set => set.Items).Select(item => item.Name));
            var before = Boxes;
            _lobby.Push("box_triggered");
            Assert.True(_lobby.Player.RunUntil(() => Boxes == before + 1, 10f));

            // Through the gate and the feature's loader to its home screen and the inventory,
            // whose first visit shows its tutorial over it.
            _lobby.Player.Type("Collectables OpenFeatureAtInventoryView");
            _lobby.Tap("TutorialCloseButton", 40f);
            Assert.True(_lobby.Player.RunUntil(() => !_lobby.Shows("CollectablesTutorial"), 10f));
            Assert.Equal((before + 1).ToString(), GameObject.Find("BoxCount").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("OpenBoxButton").GetComponent<UnityEngine.UI.Button>().interactable, 10f));
            Assert.True(_lobby.Shows("CollectablesBoxInventory"));

            // Its open button opens a box through the boxes' loader: the server's next item is
            // revealed, then each box left opens with the next button until none is held.
            var serverBefore = ServerBoxes;
            _lobby.Tap("OpenBoxButton");
            Assert.True(_lobby.Player.RunUntil(() => ServerBoxes == serverBefore - 1 && GameObject.Find("View_Collectables_Item(Clone)") != null, 30f));
            while (ServerBoxes > 0)
            {
                var left = ServerBoxes;
                _lobby.Tap("OpenNextBoxButton", 30f);
                Assert.True(_lobby.Player.RunUntil(() => ServerBoxes == left - 1, 30f));
            }
            Assert.True(_lobby.Player.RunUntil(() => Boxes == 0, 10f));

            // My collection shows the album, whose set counts the items collected.
            _lobby.Tap("MyCollectionButton", 30f);
            var items = Collectables.CurrentAlbum.Value.Sets.SelectMany(set => set.Items);
            Assert.NotEqual(ItemState.UNCOLLECTED, items.First(item => item.Name == "Cherry").State);
            var progress = items.Count(item => item.State != ItemState.UNCOLLECTED) + "/4";
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("SetProgress") != null && GameObject.Find("SetProgress").GetComponent<TMPro.TextMeshProUGUI>().text == progress, 30f));
            Assert.True(_lobby.Shows("CollectablesAlbum"));
            if (_lobby.Player.RunUntil(() => GameObject.Find("TutorialCloseButton") != null, 10f))
            {
                _lobby.Tap("TutorialCloseButton");
                Assert.True(_lobby.Player.RunUntil(() => !_lobby.Shows("CollectablesTutorial"), 10f));
            }

            // The album's set button opens the set through its loader; its first visit's speech
            // bubble closed, it shows its items, the ones the album counts revealed and reported seen.
            var set = Collectables.CurrentAlbum.Value.Sets.First();
            var counted = set.Items.Where(item => item.State != ItemState.UNCOLLECTED).Select(item => item.Name).ToArray();
            _lobby.Tap("SetSelectButton", 40f);
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("TapToContinue") != null, 40f));
            _lobby.Tap("SetTooltipCloseButton");
            Assert.True(_lobby.Shows("CollectablesSet"));
            var views = GameObject.Find("SetItemsRow1").GetComponentsInChildren<SelneTia.JalraTo.Mvp.Views.Collectables.Items.ItemView>();
            Assert.Equal(set.Items.Select(item => item.Name), views.Select(view => view.Item.Name));
            Assert.True(_lobby.Player.RunUntil(() => views.Where(view => view.transform.Find("NewBadge").gameObject.activeSelf).Select(view => view.Item.Name).SequenceEqual(counted), 30f));
            var serverItems = (JsonObject)_lobby.Server.State.FindAlbumStatus(1)["items"];
            Assert.Equal(set.Items.Select(item => counted.Contains(item.Name) ? "Shown" : "Uncollected"), set.Items.Select(item => (string)serverItems[item.Id.ToString()]));
            _lobby.Tap("CollectablesBackButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Shows("CollectablesAlbum") && !_lobby.Shows("CollectablesSet"), 20f));

            // Out of the feature, through its gate and the lobby's loader, back to the lobby.
            _lobby.Tap("CollectablesExitButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby && GameObject.Find("MissionsButton") != null, 60f));
        }

        [Fact]
        public void TheAlbumsTradeButtonTradesDuplicatesForABoxOfTheTier_AndRefusesTooFewDuplicates()
        {
            var album = Collectables.CurrentAlbum.Value;
            var price = album.MinTradePrice;
            var duplicates = album.DuplicatesBalance;
            var held = Boxes;
            var serverHeld = ServerBoxes;
            // The album, its tutorial over it on the first visit, whose buttons wait for it.
            _lobby.Tap("CollectablesButton");
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("TutorialCloseButton") != null
                || (GameObject.Find("CollectablesTradeButton") != null && GameObject.Find("CollectablesTradeButton").GetComponent<UnityEngine.UI.Button>().interactable), 40f));
            if (GameObject.Find("TutorialCloseButton") != null)
            {
                _lobby.Tap("TutorialCloseButton");
            }

            // The trade popup, its tutorial over it on the first visit, trades the duplicates for a
            // box of the tier they afford: its result shows the box, held on the server and here.
            _lobby.Tap("CollectablesTradeButton", 20f);
            _lobby.Tap("TutorialCloseButton", 30f);
            _lobby.Tap("TradeDuplicatesButton", 30f);
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Shows("CollectablesTradeResult"), 30f));
            Assert.Equal(duplicates - price, ServerDuplicates);
            Assert.Equal(serverHeld + 1, ServerBoxes);
            Assert.Equal(duplicates - price, Collectables.CurrentAlbum.Value.DuplicatesBalance);
            Assert.Equal(held + 1, Boxes);

            // Its button opens the box; back in the album, the duplicates left are fewer than the
            // price: the trade button tells the price instead of trading.
            _lobby.Tap("TradeResultCollectButton", 30f);
            _lobby.Tap("MyCollectionButton", 40f);
            _lobby.Tap("CollectablesTradeButton", 30f);
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("TradeBubble") != null, 5f));
            Assert.Equal(price.ToString(), GameObject.Find("TradeMinPrice").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(_lobby.Shows("CollectablesAlbum"));
            Assert.Equal(duplicates - price, ServerDuplicates);

            _lobby.Tap("CollectablesExitButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby && GameObject.Find("MissionsButton") != null, 60f));
        }

        [Fact]
        public void TheMissionsBarOpensTheRunningMission_WhoseCompletedObjectivePaysItsReward()
        {
            // The bar's presenter synchronized the missions model on the lobby's entry.
            var missions = _lobby.Locator.Get<ICashmanMissionsModel>();
            Assert.Equal("Spin the reels", missions.CurrentMission.Value.Name);
            var before = _lobby.Server.State.Balance;
            var wallet = _lobby.Locator.Get<SelneTia.Framework.Mvp.Models.Wallet.IWalletModel>();
            var shown = wallet.DisplayBalance.Value;
            var serverBalance = wallet.ServerBalance.Value;
            _lobby.Tap("MissionsButton");
            _lobby.Tap("ObjectiveCollectButton", 20f);
            Assert.True(_lobby.Player.RunUntil(() => _lobby.Server.State.Balance == before + 500, 10f));
            // The missions model raises the shown balance of the wallet it reads by the reward.
            Assert.True(_lobby.Player.RunUntil(() => wallet.DisplayBalance.Value == shown + 500, 10f));
            // The collect's reply carries the server's user, whose balance the wallet takes.
            Assert.True(_lobby.Player.RunUntil(() => wallet.ServerBalance.Value == serverBalance + 500, 10f));

            // Collected, the objective is ticked and has nothing left to collect.
            var objective = missions.CurrentMission.Value.First();
            Assert.Empty(objective.UncollectedRewards);
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("ObjectiveCollectButton") == null && GameObject.Find("ObjectiveCollected") != null, 5f));

            // An objective completed on the missions screen is a banner among the lobby's
            // notifications, shown once the lobby is back (it hears its notifications there).
            _lobby.Player.Type("Notifications ObjectiveCompletedNotification");
            _lobby.Player.RunUntil(() => false, 4f);
            _lobby.Tap("MissionCloseButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby, 10f));
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("ObjectiveCompletedNotification(Clone)") != null, 10f));
            Assert.Equal("Notifications", GameObject.Find("ObjectiveCompletedNotification(Clone)").transform.parent.name);
        }

        [Fact]
        public void AQueuedBonusWinIsShownAsABannerInTheLobby_AndATapDismissesIt()
        {
            _lobby.Player.Type("Notifications FakeDailyRewardNotification");
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("BonusNotification(Clone)") != null, 10f));
            var banner = GameObject.Find("BonusNotification(Clone)");
            Assert.Equal("Notifications", banner.transform.parent.name);
            _lobby.Player.Type("tap BonusNotification(Clone)");
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("BonusNotification(Clone)") == null, 5f));
        }

        [Fact]
        public void NotificationsQueuedWhileTheyAreOffWaitAndShowOnceTheyAreOn()
        {
            var notifications = _lobby.Locator.Get<ICashmanNotificationsModel>();
            notifications.IsEnabled = false;
            try
            {
                _lobby.Player.Type("Notifications FakeTurboRewardNotification");
                _lobby.Player.RunUntil(() => false, 5f);
                Assert.Null(GameObject.Find("BonusNotification(Clone)"));
            }
            finally
            {
                notifications.IsEnabled = true;
            }
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("BonusNotification(Clone)") != null, 5f));
            _lobby.Player.Type("tap BonusNotification(Clone)");
            Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("BonusNotification(Clone)") == null, 5f));
        }

        [Fact]
        public void AnOpenedBoxIsNoLongerHeldAndGivesTheNextItem_OneOpensAtATime()
        {
            var album = Collectables.CurrentAlbum.Value;
            var pushed = Boxes + 1;
            _lobby.Push("box_triggered");
            Assert.True(_lobby.Player.RunUntil(() => Boxes == pushed, 10f));
            var serverBefore = ServerBoxes;
            var heldBefore = Boxes;
            var next = album.Sets.SelectMany(set => set.Items).First(item => item.State == ItemState.UNCOLLECTED).Name;
            IOpenedBox opened = null;
            Exception second = null;
            Collectables.OpenBox(album.Id, 1).Then(box => opened = box);
            Collectables.OpenBox(album.Id, 1).Fail(error => second = error);
            Assert.NotNull(second);
            Assert.True(_lobby.Player.RunUntil(() => opened != null, 10f));
            Assert.Equal(serverBefore - 1, ServerBoxes);
            Assert.Equal(heldBefore - 1, Boxes);
            Assert.Contains(opened.AllItems, item => item.Name == next);
        }

        [Fact]
        public void TheBoxThatCompletesTheSetPaysItsRewardOnce_WhoseScreenShowsWhenTheSetOpensFromTheAlbum_AndItsCollectGoesBackToTheSet()
        {
            // Boxes opened until the set is complete (xunit runs a class's tests in the order of
            // their names' hashes, this one last): the last opening pays the set's coins and, the
            // album's one set complete, the album's, once.
            var album = Collectables.CurrentAlbum.Value;
            var set = album.Sets.First();
            var setCoins = set.Rewards.OfType<IReward<long>>().Single().Value;
            var albumCoins = album.Rewards.OfType<IReward<long>>().Single().Value;
            var paid = _lobby.Server.State.Balance + setCoins + albumCoins;
            while (set.Items.Any(item => item.State == ItemState.UNCOLLECTED))
            {
                var pushed = Boxes + 1;
                _lobby.Push("box_triggered");
                Assert.True(_lobby.Player.RunUntil(() => Boxes == pushed, 10f));
                IOpenedBox opened = null;
                Collectables.OpenBox(album.Id, 1).Then(box => opened = box);
                Assert.True(_lobby.Player.RunUntil(() => opened != null, 10f));
            }
            Assert.Equal(paid, _lobby.Server.State.Balance);

            // The set opened from the album: its new item revealed, its reward screen counts the
            // set's coins; collected, it goes back to the set, which goes back to the album for
            // the album's.
            _lobby.Tap("CollectablesButton");
            _lobby.Tap("SetSelectButton", 40f);
            foreach (var (coins, screen) in new[] { (setCoins, "CollectablesSet"), (albumCoins, "CollectablesAlbum") })
            {
                Assert.True(_lobby.Player.RunUntil(() => GameObject.Find("CoinRewardText") != null && GameObject.Find("CoinRewardText").GetComponent<TMPro.TextMeshProUGUI>().text == coins.ToString("N0"), 40f));
                _lobby.Tap("CoinRewardCollectButton");
                Assert.True(_lobby.Player.RunUntil(() => !_lobby.Shows(screen + "CompleteReward") && _lobby.Shows(screen), 20f));
            }
            Assert.Equal(paid, _lobby.Server.State.Balance);
            Assert.Equal(paid, _lobby.ConsoleDisplayBalance());

            _lobby.Tap("CollectablesExitButton");
            Assert.True(_lobby.Player.RunUntil(() => _lobby.InLobby && GameObject.Find("MissionsButton") != null, 60f));
            Assert.Equal(paid, _lobby.Bar);
        }
    }
}
