/*
 * Starts the whole program in this process against a local server object. The server's settings
 * are copied from JSON before it starts, the home folder is a fresh temp folder and persistent
 * data is wiped, and every log line is captured. Shows, Logged and Text let the tests poll the
 * state machine, the scene and the log. GatesTests runs one start per test for the
 * blocked-account, required-version and consent gates. WatcherTests shares a single LoginStart
 * through IClassFixture, so its tests run on the same running program and each must leave it at
 * the login screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.VisualStateMachine;
using StandIn.Player;
using StandIn.Server;
using TMPro;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.UI;
using Xunit;

namespace SelneTia.Tests.Gates
{
    /// <summary>
    /// A start of the program as the Player makes it, in this process, on a new install, against
    /// the server stand-in (push off) with the settings given, set before the start.
    /// </summary>
    public class GatesStart : IDisposable
    {
        /// <summary>
        /// A unique folder per start keeps one run's files away from the next; Dispose deletes it.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "gates-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _log = new List<string>();

        public GatesStart(string settings)
        {
            // Hooked before the reset and the start, so log lines written during startup are
            // captured too.
            Application.logMessageReceived += OnLog;
            Engine.Reset();
            ProcessStatics.Forget();
            // Wiping persistent data makes every start a new install.
            FileManagerFactory.WipeAllPersistentData();
            Server = EngineLoop.Server(Path.Combine(_home, "data"));
            // Each top-level key replaces that setting in the server's state. DeepClone is needed
            // because a System.Text.Json node that already has a parent cannot be added to another
            // object.
            foreach (var setting in (JsonObject)JsonNode.Parse(settings))
            {
                Server.State.Settings[setting.Key] = setting.Value.DeepClone();
            }
            // The settings must be in place before Start so that the first replies already carry
            // them.
            Server.Start();
            Player = EngineLoop.StartPlayer(_home, Server);
        }

        public StandInServer Server { get; private set; }
        public Player Player { get; private set; }

        public string State
        {
            get
            {
                // Gives null until a state machine exists in the scene, for example early in
                // startup.
                var machine = UnityEngine.Object.FindObjectOfType<VisualStateMachineBehaviour>();
                return machine == null ? null : machine.CurrentState.Name;
            }
        }

        /// <summary>
        /// Frames until the state machine is in that state and the named object of its screen is
        /// shown.
        /// </summary>
        public bool Shows(string state, string objectName)
        {
            // Returns RunUntil's result, so callers assert it; on timeout it is false and the test
            // fails.
            return Player.RunUntil(() => State == state && GameObject.Find(objectName) != null, 30f);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Both the handler and Logged lock the list, so a count never runs while a line is
            // being added.
            lock (_log)
            {
                _log.Add(condition);
            }
        }

        /// <summary>
        /// How many lines of the program's log hold that text.
        /// </summary>
        public int Logged(string text)
        {
            lock (_log)
            {
                // Counts lines that contain the text, not how often it occurs, and matches
                // substrings; "UPDATE REQUIRED" therefore also counts the longer dialog line.
                return _log.Count(line => line.Contains(text));
            }
        }

        public static string Text(string objectName)
        {
            // The object must be in the scene. Its text is read from a legacy UI Text if it has
            // one, otherwise from a TextMeshProUGUI.
            var shown = GameObject.Find(objectName);
            var text = shown.GetComponent<Text>();
            return text != null ? text.text : shown.GetComponent<TextMeshProUGUI>().text;
        }

        public void Dispose()
        {
            // Teardown order: stop log capture, stop the server, reset engine and statics, then
            // delete the home folder last, because the server's data lives under it.
            Application.logMessageReceived -= OnLog;
            Server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            AndroidJavaObject.JavaSide = null;
            Directory.Delete(_home, true);
        }
    }

    /// <summary>
    /// The gates of the start, each on a start of its own with the server's settings for it.
    /// </summary>
    [Collection("Engine")]
    public class GatesTests
    {
        [Fact]
        public void ABlockedAccountStartsUpToTheBlockedScreenWithTheServersText_ItsButtonQuits()
        {
            // The account_status setting makes the server report the account as blocked, with the
            // text the screen must show.
            using (var start = new GatesStart("{\"account_status\": {\"blocked\": true, \"display_text\": \"This account is blocked\"}}"))
            {
                Assert.True(start.Shows("UserBlocked", "UserBlockedText"));
                Assert.Equal("This account is blocked", GatesStart.Text("UserBlockedText"));

                // TapPrefix followed by an object name taps that object.
                start.Player.Type(Player.TapPrefix + "UserBlockedQuitButton");
                Assert.True(start.Player.RunUntil(() => Engine.QuitRequested, 10f));
            }
        }

        [Fact]
        public void ARequiredVersionShowsTheUpdateDialog_ItsChoiceOpensTheUpgradeAndTheStartChecksAgain()
        {
            using (var start = new GatesStart("{\"version\": {\"required\": {\"version\": \"1.1.0\", \"upgrade_url\": \"https://store.example/selnetia\", \"message\": \"A new version is out\"}}}"))
            {
                // Waits for exactly one dialog log line, so a second check is still ahead.
                Assert.True(start.Player.RunUntil(() => start.Logged("UPDATE REQUIRED | A new version is out") == 1, 30f));
                Assert.Equal("NativeDialogue", start.State);

                start.Player.Type("dialog submit");
                // A second matching line means the start ran its check again after the choice. Two
                // installs and no inits show that the gate stops the start before init.
                Assert.True(start.Player.RunUntil(() => start.Logged("UPDATE REQUIRED") == 2, 30f));
                Assert.Equal(1, start.Logged("Application.OpenURL: https://store.example/selnetia"));
                Assert.Equal(2, start.Server.State.Installs);
                Assert.Equal(0, start.Server.State.Inits);
            }
        }

        [Fact]
        public void ConsentRequired_TheFormOpensFromThePopup_ReturnedWithoutConsentItAsksAgain_WithConsentTheLoginShows()
        {
            using (var start = new GatesStart("{\"gdpr_consent_required\": true}"))
            {
                // The consent form is served by the server at this path; opening it is seen only
                // as an OpenURL log line.
                var form = start.Server.BaseUrl + "/gdpr/consent";
                Assert.True(ConsentAsked(start));
                Assert.Equal("We use your data to run the game.", GatesStart.Text("GDPRText"));
                start.Player.Type(Player.TapPrefix + "GDPRContinueButton");
                Assert.True(start.Player.RunUntil(() => start.Logged("Application.OpenURL: " + form) == 1, 10f));

                // Back from the browser with no consent given: the program's check asks again.
                start.Player.Type("pause");
                start.Player.Type("resume");
                Assert.True(ConsentAsked(start));
                start.Player.Type(Player.TapPrefix + "GDPRContinueButton");
                Assert.True(start.Player.RunUntil(() => start.Logged("Application.OpenURL: " + form) == 2, 10f));

                // The player agrees on the form, as the browser posts it, and returns.
                start.Player.Type("pause");
                // Posts the agreement straight to the server, as the browser form would, and
                // blocks on Result until the reply arrives.
                Assert.True(new System.Net.Http.HttpClient().PostAsync(form, new System.Net.Http.StringContent("agree=1")).Result.IsSuccessStatusCode);
                start.Player.Type("resume");
                // With consent recorded, the next return passes the gate and the login screen
                // appears.
                Assert.True(start.Shows("Login", "LoginAsGuestButton"));
            }
        }

        // The consent popup is up once its continue button can be pressed (the end of its scale-in).
        private static bool ConsentAsked(GatesStart start)
        {
            // The button merely existing is not enough; the check waits until it is interactable.
            return start.Player.RunUntil(() => start.State == "GDPR" && GameObject.Find("GDPRContinueButton") != null && GameObject.Find("GDPRContinueButton").GetComponent<Button>().interactable, 30f);
        }
    }

    /// <summary>
    /// The start at the login screen, shared by the watchers' tests; each leaves it there.
    /// </summary>
    public class LoginStart : GatesStart
    {
        /// <summary>
        /// Empty settings, so no gate stops the start before the login screen.
        /// </summary>
        public LoginStart() : base("{}")
        {
            // If login never shows, the fixture fails to build and every WatcherTests test fails
            // with it.
            Assert.True(Shows("Login", "LoginAsGuestButton"));
        }
    }

    /// <summary>
    /// The network, error and restart watchers on the main scene, from the login screen.
    /// </summary>
    [Collection("Engine")]
    public class WatcherTests : IClassFixture<LoginStart>
    {
        private readonly LoginStart _start;

        public WatcherTests(LoginStart start)
        {
            _start = start;
        }

        /// <summary>
        /// Counts the MessageLayer children whose names start with the prefix, using ordinal
        /// comparison. A prefix of "View_NetworkLoss" also matches "View_NetworkLossGroup", so a
        /// count of zero there rules out both.
        /// </summary>
        private static int MessagesShown(string name)
        {
            var count = 0;
            foreach (Transform shown in GameObject.Find("MessageLayer").transform)
            {
                count += shown.name.StartsWith(name, StringComparison.Ordinal) ? 1 : 0;
            }
            return count;
        }

        [Fact]
        public void NetworkLoss_TheConsolesToggleShowsItsScreenAndGoesBack_ALostNetworkShowsTheAlertUntilItIsBack()
        {
            // A console command; typing it a second time toggles the screen off again.
            _start.Player.Type("Network ToggleNetworkLoss");
            Assert.True(_start.Shows("NetworkLoss", "View_NetworkLoss(Clone)"));
            _start.Player.Type("Network ToggleNetworkLoss");
            Assert.True(_start.Player.RunUntil(() => _start.State == "Login" && MessagesShown("View_NetworkLoss") == 0, 10f));

            // The device's network goes: the watcher shows its alert and the flow is in network loss.
            var flow = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>().Get<IApplicationFlowModel>();
            // The finally block restores reachability even when an assertion fails, so the shared
            // start is not left offline for the next test.
            try
            {
                Application.internetReachability = NetworkReachability.NotReachable;
                Assert.True(_start.Player.RunUntil(() => MessagesShown("View_NetworkLossGroup") == 1, 10f));
                Assert.True(flow.IsNetworkLoss.Value);
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Assert.True(_start.Player.RunUntil(() => MessagesShown("View_NetworkLossGroup") == 0, 10f));
            Assert.False(flow.IsNetworkLoss.Value);
        }

        [Fact]
        public void AThrownErrorIsShownUntilContinued_ALoggedErrorsContinueRestarts()
        {
            // A baseline, because the shared start may already have restarted during earlier
            // tests.
            var inits = _start.Server.State.Inits;
            _start.Player.Type("Errors ThrowGenericError");
            Assert.True(_start.Shows("Login", "ErrorContinueButton"));
            Assert.Equal("Error", GatesStart.Text("ErrorTitle"));
            Assert.Equal("OK", GatesStart.Text("ErrorButtonText"));
            _start.Player.Type(Player.TapPrefix + "ErrorContinueButton");
            Assert.True(_start.Player.RunUntil(() => MessagesShown("View_ErrorAlert") == 0, 10f));

            // An error the program only logs is shown as the generic error whose continue restarts.
            _start.Player.Type("Errors DebugLogError");
            Assert.True(_start.Shows("Login", "ErrorContinueButton"));
            // Showing the logged error does not restart anything; only continuing does.
            Assert.Equal(inits, _start.Server.State.Inits);
            _start.Player.Type(Player.TapPrefix + "ErrorContinueButton");
            Assert.True(_start.Player.RunUntil(() => _start.Server.State.Inits == inits + 1, 30f));
            Assert.True(_start.Shows("Login", "LoginAsGuestButton"));
        }

        [Fact]
        public void ARestartWaitsForTheNetwork_ThenStartsAgainWithASecondInit()
        {
            var inits = _start.Server.State.Inits;
            try
            {
                Application.internetReachability = NetworkReachability.NotReachable;
                Assert.True(_start.Player.RunUntil(() => MessagesShown("View_NetworkLossGroup") == 1, 10f));
                _start.Player.Type("Settings RestartApplication");
                // Assert.False: during 2f the state must stay at Login, because the restart waits
                // for the network.
                Assert.False(_start.Player.RunUntil(() => _start.State != "Login", 2f));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // Once the network is back, the restart goes through RestartToPreloader and then
            // reaches the server again.
            Assert.True(_start.Player.RunUntil(() => _start.State == "RestartToPreloader", 10f));
            Assert.True(_start.Player.RunUntil(() => _start.Server.State.Inits == inits + 1, 30f));
            Assert.True(_start.Shows("Login", "LoginAsGuestButton"));
        }
    }
}
