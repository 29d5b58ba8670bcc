using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.VisualStateMachine;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using Xunit;
using GameError = SelneTia.Framework.Mvp.Models.Errors.GameError;

namespace SelneTia.Tests.Games
{
    /// <summary>
    /// The games as the Player starts the program (bootstrapper, CoreTech, the main scene, a guest
    /// in the lobby) against the server stand-in, played through the engine stand-in
    /// (libAndroidHostExtension): the lobby's entry transition chooses the lobby category; the rest
    /// is the user's taps.
    /// </summary>
    [Collection("Engine")]
    public class GamesTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "games-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        private readonly Player _player;

        public GamesTests()
        {
            Engine.Reset();
            ProcessStatics.Forget();
            FileManagerFactory.WipeAllPersistentData();
            _server = EngineLoop.Server(Path.Combine(_home, "data"));
            // No daily wheel waits in the lobby's queue (its screens are the bonus screens' job).
            _server.State.Bonuses.Remove(_server.State.Bonuses.Cast<JsonObject>().Single(b => (string)b["type"] == "daily_reward_bonus"));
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

        private static string State
        {
            get
            {
                var machine = UnityEngine.Object.FindObjectOfType<VisualStateMachineBehaviour>();
                return machine == null || machine.CurrentState == null ? null : machine.CurrentState.Name;
            }
        }

        private static bool Exists(string name)
        {
            return GameObject.Find(name) != null;
        }

        private void Tap(string name)
        {
            Assert.True(_player.RunUntil(() => Exists(name), 10f), name + " never shown");
            _player.Type(Player.TapPrefix + name);
        }

        /// <summary>
        /// A guest in the lobby, its carousel shown on the lobby category and taking taps.
        /// </summary>
        private void ToLobby()
        {
            Assert.True(_player.RunUntil(() => Exists("LoginAsGuestButton"), 40f));
            Tap("LoginAsGuestButton");
            Assert.True(_player.RunUntil(() => Exists("View_Carousel_Lobby(Clone)"), 20f));
            var carousel = UnityEngine.Object.FindObjectOfType<GameShowCaseLobbyPresenter>();
            Assert.True(_player.RunUntil(() => carousel.InputEnabled, 20f));
        }

        // The first bet button of the game info in the scroller's centre (the tapped tile's game;
        // its neighbours' infos stand hidden beside it).
        private const string CentreBetButton = "GameInfo 1/BetButtons/BetButton(Clone)";

        // The same of a game with jackpots (Cash Falls, Gold Rush): its bets are jackpot bets.
        private const string CentreJackpotBetButton = "GameInfo 1/JackpotBetButtons/Buttons/JackpotBetButton(Clone)";

        // The tile tapped, its game's info shown with its logo (the user reads it before playing).
        private void OpenGameInfo(string tile)
        {
            Tap(tile);
            Assert.True(_player.RunUntil(() => State == "GameInfo", 10f));
            var logo = GameObject.Find("Logo").GetComponent<UnityEngine.UI.Image>();
            Assert.True(_player.RunUntil(() => logo.sprite != null, 10f));
        }

        [Fact]
        public void ATappedTileOpensItsGameWhoseSpinIsSettledOnTheServer_ThenTheLobby()
        {
            ToLobby();
            var balance = _server.State.Balance;

            OpenGameInfo("tile_gold_rush_1x1(Clone)");
            Tap(CentreJackpotBetButton);
            Assert.True(_player.RunUntil(() => State == "Game", 20f), "state " + State);

            // The engine's spin button is on its debug panel, which the console shows.
            _player.Type("ToggleGDKDebugger");
            Tap("Spin");
            Assert.True(_player.RunUntil(() => Recorded("bet settled: ") != null, 10f));
            var wager = long.Parse(Recorded("bet placed: "));
            var win = long.Parse(Recorded("bet settled: "));
            Assert.True(wager > 0 && win > 0);
            Assert.Equal(balance - wager + win, _server.State.Balance);
            // The settle's reply brings the win to the client's balance (and the engine's).
            var wallet = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>().Get<SelneTia.Framework.Mvp.Models.Wallet.IWalletModel>();
            Assert.True(_player.RunUntil(() => wallet.ServerBalance.Value == _server.State.Balance, 5f), "client " + wallet.ServerBalance.Value);

            Tap("HomeButton");
            Assert.True(_player.RunUntil(() => State == "Lobby" && Exists("View_Carousel_Lobby(Clone)"), 20f), "state " + State);
        }

        // The game of the tile opened on its first jackpot bet and spun ten times, each bet settled.
        private void PlayTenSpins(string tile)
        {
            OpenGameInfo(tile);
            Tap(CentreJackpotBetButton);
            Assert.True(_player.RunUntil(() => State == "Game", 20f), "state " + State);
            _player.Type("ToggleGDKDebugger");
            for (int spin = 1; spin <= 10; spin++)
            {
                Tap("Spin");
                Assert.True(_player.RunUntil(() => Count("bet settled: ") == spin, 10f), "spin " + spin);
            }
        }

        /// <summary>
        /// Cash Falls is joined to the server's single jackpot, which every tenth qualifying bet
        /// settled wins: the popup over the game shows it, its collect button has the server pay
        /// it, and the game goes on.
        /// </summary>
        [Fact]
        public void AJackpotWinInTheGameIsShownAndPaid()
        {
            ToLobby();
            var balance = _server.State.Balance;
            // Its tile's ticker counts the jackpot up from its starting fund towards its value.
            Assert.True(_player.RunUntil(() => Exists("tile_cash_falls_1x1(Clone)"), 10f));
            var ticker = GameObject.Find("tile_cash_falls_1x1(Clone)").GetComponentsInChildren<UnityEngine.UI.Text>(true).Single(t => t.name == "Text");
            long ticked = 0;
            Assert.True(_player.RunUntil(() => long.TryParse((ticker.text ?? "").Replace(",", ""), out ticked) && ticked >= 100000 && ticked <= 125000, 10f), "ticker " + ticker.text);
            PlayTenSpins("tile_cash_falls_1x1(Clone)");

            // The state is entered before its popup has loaded; its coins text shows once it has.
            Assert.True(_player.RunUntil(() => State == "JackpotWinPopup" && Exists("CoinsText"), 10f), "state " + State);
            var shown = GameObject.Find("CoinsText").GetComponent<UnityEngine.UI.Text>();
            Assert.True(_player.RunUntil(() => shown.text != null && shown.text.Replace(",", "").EndsWith("125000"), 10f), "shown " + shown.text);
            Assert.Null(Recorded("jackpot collected: "));
            Tap("JackpotCollectButton");
            Assert.True(_player.RunUntil(() => State == "Game", 10f), "state " + State);
            var jackpot = long.Parse(Recorded("jackpot collected: ").Split('+')[1]);
            Assert.Equal(125000, jackpot);
            Assert.Equal(balance - Sum("bet placed: ") + Sum("bet settled: ") + jackpot, _server.State.Balance);
        }

        /// <summary>
        /// The same win, collected elsewhere before its collect button is tapped: the server
        /// refuses the collect, and once the coins have flown the program shows its collect error
        /// over the popup, the jackpot unpaid; its continue button goes back to the game, which
        /// spins on.
        /// </summary>
        [Fact]
        public void AJackpotWinTheServerRefusesToCollectShowsTheErrorUnpaid_ThenTheGame()
        {
            ToLobby();
            var balance = _server.State.Balance;
            PlayTenSpins("tile_cash_falls_1x1(Clone)");
            Assert.True(_player.RunUntil(() => State == "JackpotWinPopup" && Exists("CoinsText"), 10f), "state " + State);
            lock (_server.State)
            {
                foreach (JsonObject win in _server.State.JackpotWins)
                {
                    win["collected"] = true;
                }
            }

            Tap("JackpotCollectButton");

            var errors = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>().Get<ICashmanErrorModel>();
            Assert.True(_player.RunUntil(() => errors.Any(), 10f), "no error posted, state " + State);
            Assert.Equal(GameError.CollectJackpotFailed.Description, errors.Peek().Description);
            Assert.Null(Recorded("jackpot collected: "));
            Assert.Equal(balance - Sum("bet placed: ") + Sum("bet settled: "), _server.State.Balance);
            Assert.Equal("JackpotWinPopup", State);

            Tap("ErrorContinueButton");
            Assert.True(_player.RunUntil(() => State == "Game", 10f), "state " + State);
            Tap("Spin");
            Assert.True(_player.RunUntil(() => Count("bet settled: ") == 11, 10f));
        }

        /// <summary>
        /// Gold Rush has in-game (lightning link) jackpot levels, one of which the engine triggers
        /// on its tenth spin: the jackpot win call has the server win it, the engine collects it
        /// and the server pays it before the round settles.
        /// </summary>
        [Fact]
        public void AnInGameJackpotTheEngineTriggersIsWonAndPaid()
        {
            ToLobby();
            var balance = _server.State.Balance;
            PlayTenSpins("tile_gold_rush_1x1(Clone)");

            Assert.Equal(12000, long.Parse(Recorded("jackpot collected: ").Split('+')[1]));
            Assert.Equal(balance - Sum("bet placed: ") + Sum("bet settled: ") + 12000, _server.State.Balance);
            Assert.Equal("Game", State);
        }

        [Fact]
        public void AnotherPlayersJackpotWinIsNoticed()
        {
            ToLobby();
            var notifications = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>().Get<ICashmanNotificationsModel>();
            CashmanJackpotWinNotification notice = null;
            notifications.Subscribe<CashmanJackpotWinNotification>(n => notice = n);

            _player.Type("Jackpots SingleWinJackpot");

            Assert.True(_player.RunUntil(() => notice != null, 10f));
            Assert.Equal(1, notice.WinInfoNotification.WinInfo.GameId);
        }

        [Fact]
        public void ALevelLockedGamesTileOpensItOnlyOnceTheConsoleUnlocksIt()
        {
            ToLobby();
            Tap("tile_lucky_reels_1x1(Clone)");
            Assert.False(_player.RunUntil(() => State != "Lobby", 3f), "state " + State);

            _player.Type("Game UnlockGame 3");
            Tap("tile_lucky_reels_1x1(Clone)");
            Assert.True(_player.RunUntil(() => State == "GameInfo", 10f), "state " + State);
        }

        /// <summary>
        /// A round the server saw placed and never settled makes the next game recover it, which
        /// fails (the engine holds no recovery data) and the game goes on; a bet the server refuses
        /// for the balance ends the game on the program's balance error, back to the lobby, the
        /// balance unmoved.
        /// </summary>
        [Fact]
        public void AFailedRecoveryGoesOnToTheGame_ARefusedBalanceBackToTheLobby()
        {
            ToLobby();
            _server.State.RoundOpen = true;
            OpenGameInfo("tile_wild_wolf_1x1(Clone)");
            Tap(CentreBetButton);
            Assert.True(_player.RunUntil(() => State == "RecoveryEntered", 20f), "state " + State);
            Assert.True(_player.RunUntil(() => State == "RecoveryFailed", 10f), "state " + State);
            Assert.True(_player.RunUntil(() => State == "Game", 10f), "state " + State);

            // The balance is spent elsewhere: the game still holds the old one and spins.
            _server.State.Balance = 0;
            _player.Type("ToggleGDKDebugger");
            Tap("Spin");
            var errors = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>().Get<ICashmanErrorModel>();
            Assert.True(_player.RunUntil(() => errors.Any(), 10f));
            Assert.Equal(GameError.InvalidBalance.Description, errors.Peek().Description);
            Assert.Null(Recorded("bet placed: "));
            Assert.Equal(0, _server.State.Balance);

            // Dismissed, it goes back to the lobby, whose tiles open their games again.
            Tap("ErrorContinueButton");
            Assert.True(_player.RunUntil(() => State == "Lobby" && Exists("View_Carousel_Lobby(Clone)"), 20f), "state " + State);
            var carousel = UnityEngine.Object.FindObjectOfType<GameShowCaseLobbyPresenter>();
            Assert.True(_player.RunUntil(() => carousel.InputEnabled, 20f));
            OpenGameInfo("tile_wild_wolf_1x1(Clone)");
        }

        // A finger's swipe over the game info scroller, as the event system hands it to the scroller's
        // drag handlers (rightwards, positive, for the previous game).
        private void Swipe(float distance)
        {
            var scroller = UnityEngine.Object.FindObjectOfType<Libraries.UIExtensions.ScrollSnap>();
            var finger = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { pressPosition = Vector2.zero, position = Vector2.zero };
            scroller.OnBeginDrag(finger);
            finger.position = new Vector2(distance, 0f);
            scroller.OnDrag(finger);
            scroller.OnEndDrag(finger);
        }

        // The jackpot bet buttons under a game info view's jackpot container, shown or hidden.
        private static int JackpotBetButtons(string view)
        {
            return GameObject.Find(view).transform.Find("JackpotBetButtons/Buttons").GetComponentsInChildren<UnityEngine.UI.Button>(true).Count(b => b.name == "JackpotBetButton(Clone)");
        }

        /// <summary>
        /// The game info scroller keeps three views; after a swipe to the previous game it shows
        /// the new previous game on the view that scrolled out. Wild Wolf's info has Cash Falls
        /// next; a swipe back reuses Cash Falls' view for Gold Rush, which then holds only Gold
        /// Rush's jackpot bet buttons (its bets are all jackpot bets).
        /// </summary>
        [Fact]
        public void AGameInfoViewTheScrollerReusesHoldsOnlyItsNewGamesJackpotBets()
        {
            ToLobby();
            OpenGameInfo("tile_wild_wolf_1x1(Clone)");
            var next = GameObject.Find("GameInfo 2").GetComponent<SelneTia.JalraTo.Mvp.Presenters.GameInfoPresenter>();
            Assert.Equal("Cash Falls", next.CurrentGame.DisplayName);
            Assert.True(_player.RunUntil(() => JackpotBetButtons("GameInfo 2") > 0, 10f));

            Swipe(500f);

            Assert.True(_player.RunUntil(() => next.CurrentGame.DisplayName == "Gold Rush", 10f), "shows " + next.CurrentGame.DisplayName);
            int bets = next.CurrentGame.CoinDenominations.Count(d => d.IsVisble);
            Assert.True(_player.RunUntil(() => JackpotBetButtons("GameInfo 2") == bets, 5f), JackpotBetButtons("GameInfo 2") + " jackpot bet buttons for Gold Rush's " + bets + " bets");
        }

        // The game of the tile entered on the bet button given, then left by its home button for
        // the lobby, whose tiles take taps again.
        private void EnterGameAndLeave(string tile, string betButton)
        {
            OpenGameInfo(tile);
            Tap(betButton);
            Assert.True(_player.RunUntil(() => State == "Game", 20f), "state " + State);
            // The top bar's buttons take taps once the game has loaded.
            Assert.True(_player.RunUntil(() => Exists("HomeButton") && GameObject.Find("HomeButton").GetComponent<UnityEngine.UI.Button>().IsInteractable(), 20f));
            Tap("HomeButton");
            Assert.True(_player.RunUntil(() => State == "Lobby" && Exists("View_Carousel_Lobby(Clone)"), 20f), "state " + State);
            var carousel = UnityEngine.Object.FindObjectOfType<GameShowCaseLobbyPresenter>();
            Assert.True(_player.RunUntil(() => carousel.InputEnabled, 20f));
        }

        /// <summary>
        /// A game's package is downloaded the first time it is entered and unpacked the next; a
        /// game entered then for the first time clears only its own unpacked files, so the first
        /// game's unpacked folder and its validator file stay.
        /// </summary>
        [Fact]
        public void EnteringANewGameKeepsAnotherGamesUnpackedFiles()
        {
            ToLobby();
            EnterGameAndLeave("tile_gold_rush_1x1(Clone)", CentreJackpotBetButton);
            EnterGameAndLeave("tile_gold_rush_1x1(Clone)", CentreJackpotBetButton);
            string games = Path.Combine(Application.persistentDataPath, "games");
            Assert.True(File.Exists(Path.Combine(games, "goldrush", "goldrush.json")));
            Assert.True(File.Exists(Path.Combine(games, "goldrush.unzipped")));

            EnterGameAndLeave("tile_wild_wolf_1x1(Clone)", CentreBetButton);

            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "packages", "wildwolf.zip")));
            Assert.True(File.Exists(Path.Combine(games, "goldrush", "goldrush.json")), "goldrush unpacked files gone");
            Assert.True(File.Exists(Path.Combine(games, "goldrush.unzipped")), "goldrush validator gone");
        }

        private int Count(string start)
        {
            lock (_server.State)
            {
                return _server.State.Events.Count(e => e.Substring(9).StartsWith(start, StringComparison.Ordinal));
            }
        }

        private long Sum(string start)
        {
            lock (_server.State)
            {
                return _server.State.Events.Where(e => e.Substring(9).StartsWith(start, StringComparison.Ordinal)).Sum(e => long.Parse(e.Substring(9 + start.Length)));
            }
        }

        // The value of the last event the server recorded with that start, or null.
        private string Recorded(string start)
        {
            lock (_server.State)
            {
                var line = _server.State.Events.LastOrDefault(e => e.Substring(9).StartsWith(start, StringComparison.Ordinal));
                return line == null ? null : line.Substring(9 + start.Length);
            }
        }
    }
}
