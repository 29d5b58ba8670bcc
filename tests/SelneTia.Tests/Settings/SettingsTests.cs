using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.JalraTo.Views;
using SelneTia.JalraTo.VisualStateMachine;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Settings
{
    /// <summary>
    /// The program as the Player starts it, in this process, against the server stand-in on a free
    /// port (push off, so no push client outlives it), on a new install: a guest taps into the
    /// lobby once and collects the day's wheel, and every test goes on from there and leaves the
    /// lobby as it found it.
    /// </summary>
    public class LobbyStart : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _log = new List<string>();

        public LobbyStart()
        {
            Engine.Reset();
            ProcessStatics.Forget();
            FileManagerFactory.WipeAllPersistentData();
            Application.logMessageReceived += OnLog;
            var project = Player.FindProject(AppContext.BaseDirectory);
            Port = EngineLoop.FreePort();
            var data = EngineLoop.Copy(Path.Combine(project, "stubs", "Server", "data"), Path.Combine(_home, "data"));
            var init = Path.Combine(data, "init.json");
            File.WriteAllText(init, Regex.Replace(File.ReadAllText(init), "(\"faye\":[\\s\\S]*?\"enabled\": )true", "$1false"));
            Server = new StandInServer(Port, data);
            Server.Start();

            Player = new Player(project, _home);
            Application.streamingAssetsPath = EngineLoop.Copy(Application.streamingAssetsPath, Path.Combine(_home, "StreamingAssets"));
            var config = Path.Combine(Application.streamingAssetsPath, "config.json");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8780", "127.0.0.1:" + Port));
            Player.Start();

            Assert.True(Player.RunUntil(() => Logged("Object loaded View_Login"), 60f));
            Player.Type("tap LoginAsGuestButton");
            // The lobby opens with the day's wheel: once its win is collected, the lobby takes taps.
            Assert.True(Player.RunUntil(() => GameObject.Find("TextPrizeValue") != null && GameObject.Find("TextPrizeValue").GetComponent<UnityEngine.UI.Text>().text.StartsWith("@"), 60f));
            Player.Type("tap ButtonCollect");
            Assert.True(Player.RunUntil(() => State == "Lobby" && Logged("Executing Action: [Execute Method method=EnterStateComplete"), 20f));
        }

        public int Port { get; private set; }
        public StandInServer Server { get; private set; }
        public Player Player { get; private set; }

        public string State
        {
            get
            {
                var machine = UnityEngine.Object.FindObjectOfType<VisualStateMachineBehaviour>();
                return machine == null ? null : machine.CurrentState.Name;
            }
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            AndroidJavaObject.JavaSide = null;
            Directory.Delete(_home, true);
        }

        public bool Logged(string text)
        {
            lock (_log)
            {
                return _log.Any(line => line.Contains(text));
            }
        }

        /// <summary>
        /// Whether the server recorded a call holding all of these.
        /// </summary>
        public bool Recorded(params string[] parts)
        {
            lock (Server.State)
            {
                return Server.State.Events.Any(line => parts.All(line.Contains));
            }
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (_log)
            {
                _log.Add(condition);
            }
        }
    }

    [Collection("Engine")]
    public class SettingsTests : IClassFixture<LobbyStart>
    {
        private readonly LobbyStart _start;

        public SettingsTests(LobbyStart start)
        {
            _start = start;
        }

        [Fact]
        public void FromTheLobbyTheSettingsOpen_MusicToggles_SupportAndTheTermsOpen_FacebookCancels_AndCloseReturns()
        {
            var audio = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>().Get<CashmanAudioModel>();
            _start.Player.Type("tap SettingsButton");
            Assert.True(_start.Player.RunUntil(() => _start.State == "Settings", 5f));

            _start.Player.Type("tap MusicMute");
            Assert.True(_start.Player.RunUntil(() => audio.MutedMusic.Value, 5f));

            // Support and a link each leave the app; the buttons wait for the return.
            _start.Player.Type("tap SupportButton");
            Assert.True(_start.Player.RunUntil(() => _start.Logged("Zendesk help centre shown"), 5f));
            _start.Player.Type("pause");
            _start.Player.Type("resume");
            _start.Player.Type("tap TermsAndConditionsButton");
            Assert.True(_start.Player.RunUntil(() => _start.Logged("Application.OpenURL: http://127.0.0.1:" + _start.Port + "/terms"), 5f));
            _start.Player.Type("pause");
            _start.Player.Type("resume");

            // Closed with the music changed: the audio event reports it off.
            _start.Player.Type("tap SettingsCloseButton");
            Assert.True(_start.Player.RunUntil(() => _start.State == "Lobby" && _start.Recorded("/api/log_events", "\"action_type\":\"audio\"", "\"item_id\":\"0\""), 10f));

            // Opened from the console this time. Nobody can log in to Facebook here: the log-in from
            // the settings cancels back to the lobby.
            _start.Player.Type("DebugOpenSettings");
            Assert.True(_start.Player.RunUntil(() => _start.State == "Settings", 5f));
            _start.Player.Type("tap SignInWithFacebookButton");
            Assert.True(_start.Player.RunUntil(() => _start.Logged("SettingsFacebookLoginPresenter)] Facebook Exception: [Facebook Exception: Was Cancelled]") && _start.State == "Lobby", 10f));
            audio.MutedMusic.Value = false;
        }

        [Fact]
        public void TheSettingsHiddenAndShownAgainMuteTheSoundsWithOneTap()
        {
            var audio = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>().Get<CashmanAudioModel>();
            _start.Player.Type("DebugOpenSettings");
            Assert.True(_start.Player.RunUntil(() => _start.State == "Settings", 5f));
            var settings = UnityEngine.Object.FindObjectOfType<SettingsView>().gameObject;
            settings.SetActive(false);
            settings.SetActive(true);

            _start.Player.Type("tap SoundMute");
            Assert.True(_start.Player.RunUntil(() => audio.MutedSounds.Value, 5f));
            _start.Player.Type("tap SettingsCloseButton");
            Assert.True(_start.Player.RunUntil(() => _start.State == "Lobby" && settings == null, 10f));
            audio.MutedSounds.Value = false;
        }

        [Fact]
        public void AnErrorLoggedReachesTheServersLogErrorsFromAnAndroidClient()
        {
            _start.Player.Type("Errors DebugLogError");

            Assert.True(_start.Player.RunUntil(() => _start.Recorded("/api/log_errors", "client=Android", "error[message]=An error to be caught by ErrorWatcher"), 10f));
        }

        [Fact]
        public void TheAppOpenedWithALinkSendsTheLinksPayload_LessTheAppsFlyerParameters()
        {
            _start.Player.Type("link selnetia://open?campaign=spring&af_dp=selnetia%3A%2F%2Flobby");

            Assert.True(_start.Player.RunUntil(() => _start.Recorded("/api/mobile_payload", "payload[campaign]=spring"), 10f));
            Assert.False(_start.Recorded("af_dp"));
        }

        [Fact]
        public void TheConsoleCommandsRunOnTheDevice_AndTheLoyaltyPrintsReadTheServersProgress()
        {
            // A device with no secondary or USB storage.
            Assert.True(CommandHandlers.Execute("Logging LogDiskUsage").Succeeded);

            Assert.True(CommandHandlers.Execute("Utility ToggleFPS").Succeeded);
            var counter = UnityEngine.Object.FindObjectOfType<FPSCounter>();
            Assert.True(_start.Player.RunUntil(() => counter.GetComponent<TMPro.TextMeshProUGUI>().text.StartsWith("FPS: "), 5f));

            // The admin page is joined to the configured host, which ends with its slash.
            Assert.True(CommandHandlers.Execute("User OpenPlatformAccountPage").Succeeded);
            Assert.True(_start.Logged("Application.OpenURL: http://127.0.0.1:" + _start.Port + "/admin/platform_accounts/stand-in-player-1/edit"));

            // 2500 points between Bronze (0) and Silver (5000).
            CommandHandlers.Execute("Loyalty PrintPercentToNextLevel");
            CommandHandlers.Execute("Loyalty PrintNextLevel");
            Assert.True(_start.Logged("PercentToNextLevel: 0.5") && _start.Logged("NextLevel: Silver"));

            // The loyalty commands change what the prints read: loyalty hidden, Gold made current,
            // then 8750 points, a quarter of the way from Silver (5000) to Gold (20000).
            CommandHandlers.Execute("Loyalty LoyaltyEnableCommand false");
            CommandHandlers.Execute("Loyalty PrintIsEnabled");
            CommandHandlers.Execute("Loyalty LoyaltyLevelCommand gold");
            CommandHandlers.Execute("Loyalty PrintCurrentLevel");
            CommandHandlers.Execute("Loyalty LoyaltyLevelCommand 8750");
            CommandHandlers.Execute("Loyalty PrintPercentToNextLevel");
            Assert.True(_start.Logged("IsEnabled: False") && _start.Logged("CurrentLevel: Gold") && _start.Logged("PercentToNextLevel: 0.25"));
            CommandHandlers.Execute("Loyalty LoyaltyEnableCommand true");
            CommandHandlers.Execute("Loyalty LoyaltyLevelCommand 2500");
        }
    }
}
