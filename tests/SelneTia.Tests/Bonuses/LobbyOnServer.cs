using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using Selderen.Console;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.Mvp.Presenters;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Bonuses
{
    /// <summary>
    /// One start shared by the bonus screens' tests: the Player in this process as the Player
    /// program starts it, on a new install against the server stand-in with push on (its data and
    /// the build's StreamingAssets copied to a home of its own), a guest's tap from the login
    /// screen, and the daily wheel the lobby opens on its entry, spun and collected with the
    /// player's tap as the wheel's test reads it; then the lobby.
    /// </summary>
    public sealed class LobbyOnServer : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "bonuses-" + Guid.NewGuid().ToString("N"));
        public readonly StandInServer Server;
        public readonly Player Player;

        public LobbyOnServer()
        {
            Engine.Reset();
            ProcessStatics.Forget();
            FileManagerFactory.WipeAllPersistentData();
            var project = Player.FindProject(AppContext.BaseDirectory);
            EngineLoop.Copy(Path.Combine(project, "stubs", "Server", "data"), Path.Combine(_home, "data"));
            Server = new StandInServer(EngineLoop.FreePort(), Path.Combine(_home, "data"));
            Server.Start();
            Player = new Player(project, _home);
            Application.streamingAssetsPath = EngineLoop.Copy(Application.streamingAssetsPath, Path.Combine(_home, "StreamingAssets"));
            var config = Path.Combine(Application.streamingAssetsPath, "config.json");
            File.WriteAllText(config, File.ReadAllText(config).Replace("http://127.0.0.1:8780", Server.BaseUrl));
            Player.Start();

            Tap("LoginAsGuestButton", 60f);
            Assert.True(Player.RunUntil(() => GameObject.Find("SpinTheWheelButton") != null, 30f));
            BalanceBeforeWheel = Server.State.Balance;
            ShownBeforeWheel = Bar;
            // The wheel spins by itself five seconds after it is ready, then opens the collect message.
            Tap("ButtonCollect", 30f);
            WheelPrize = Locator.Get<SelneTia.Cashman.CashmanRewards.Models.ICashmanRewardsModel>().DailyReward.LastCoinReward;
            Assert.True(Player.RunUntil(() => InLobby, 20f));
            BalanceAfterWheel = Server.State.Balance;
            ShownAfterWheel = Bar;
        }

        public long BalanceBeforeWheel { get; private set; }
        public long ShownBeforeWheel { get; private set; }
        public long BalanceAfterWheel { get; private set; }
        public long ShownAfterWheel { get; private set; }
        public long WheelPrize { get; private set; }

        public ApplicationModelLocator Locator
        {
            get { return UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>(); }
        }

        /// <summary>
        /// The wallet model whose display balance the lobby's balance bar shows.
        /// </summary>
        public ICashmanWalletModel Wallet
        {
            get { return Locator.Get<ICashmanWalletModel>(); }
        }

        /// <summary>
        /// The balance bar's own reading, while the lobby shows it.
        /// </summary>
        public long Bar
        {
            get { return UnityEngine.Object.FindObjectOfType<BalanceBarPresenter>().DisplayBalance.Value; }
        }

        /// <summary>
        /// The display balance the console prints for the player's line User PrintDisplayBalance.
        /// </summary>
        public long ConsoleDisplayBalance()
        {
            int seen = DebugConsole.Instance.LogEntries.Count;
            Player.Type("User PrintDisplayBalance");
            Func<ConsoleLogEntry> printed = () => DebugConsole.Instance.LogEntries.Skip(seen).FirstOrDefault(entry => entry.Message.Contains("DisplayBalance: "));
            Assert.True(Player.RunUntil(() => printed() != null, 5f));
            return long.Parse(printed().Message.Split(' ').Last());
        }

        /// <summary>
        /// The lobby with no popup or message over it, its entry actions done (the UI on).
        /// </summary>
        public bool InLobby
        {
            get
            {
                return GameObject.Find("PopupLayer").transform.childCount == 0 && GameObject.Find("MessageLayer").transform.childCount == 0
                    && Locator.Get<SelneTia.JalraTo.Mvp.Models.Application.ICashmanApplicationModel>().UIEnabled.Value;
            }
        }

        /// <summary>
        /// The player's tap on the button once it is on screen and can be pressed, a moment after
        /// it appears (its view hears of it on its start).
        /// </summary>
        public void Tap(string name, float seconds = 20f)
        {
            Assert.True(Player.RunUntil(() => GameObject.Find(name) != null && GameObject.Find(name).GetComponent<UnityEngine.UI.Button>().IsInteractable(), seconds), name);
            Player.RunUntil(() => false, 1f);
            Player.Type(Player.TapPrefix + name);
        }

        /// <summary>
        /// A push the server stand-in sends as its tests and tries do (POST /debug/push).
        /// </summary>
        public void Push(string name)
        {
            using (var client = new HttpClient())
            {
                var reply = client.PostAsync(Server.BaseUrl + "/debug/push", new StringContent("{\"push\": \"" + name + "\"}")).Result;
                Assert.True(reply.IsSuccessStatusCode);
            }
        }

        public bool Shows(string state)
        {
            return new[] { "PopupLayer", "MessageLayer" }.Any(layer => GameObject.Find(layer).transform.Find(state) != null);
        }

        public void Dispose()
        {
            // Push stops before its server does: a client left connecting to a stopped server
            // would mark the network down for the tests after these.
            Locator.GetCoreTechContext().Faye.StopFaye();
            Server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            AndroidJavaObject.JavaSide = null;
            Directory.Delete(_home, true);
        }
    }
}
