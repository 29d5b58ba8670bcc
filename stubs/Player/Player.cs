// Stands in for the Unity player: sets the paths a built player has, registers the build's scenes, loads scene 0 and runs frames, passing typed lines to the debug console.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Selderen.Console;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace StandIn.Player
{
    /// <summary>
    /// The player of one start: project is the folder holding 016_SelneTia (its StreamingAssets and
    /// Resources are the build's), home a folder of the player's own (persistent data, cache, and
    /// the package that Application.dataPath names). Lines typed while it runs go to the debug
    /// console at the start of the next frame.
    /// </summary>
    public class Player
    {
        public const float FrameSeconds = 1f / 30f;

        /// <summary>
        /// A typed line "tap NAME" is the user's tap on the active button (or toggle) of that name,
        /// not a console line.
        /// </summary>
        public const string TapPrefix = "tap ";

        /// <summary>
        /// The PlayerPrefs key where the Android side hands over the link that opened the app.
        /// </summary>
        private const string LaunchUrl = "launchUrl";

        private readonly ConcurrentQueue<string> _typed = new ConcurrentQueue<string>();
        private bool _paused;

        public Player(string project, string home)
        {
            string build = Path.Combine(project, "016_SelneTia");
            Application.dataPath = Path.Combine(home, "Data");
            Application.streamingAssetsPath = Path.Combine(build, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(home, "Persistent");
            Application.temporaryCachePath = Path.Combine(home, "Cache");
            Engine.ResourcesFolder = Path.Combine(build, "Resources");
            Application.platform = RuntimePlatform.Android;
            Application.productName = "SelneTia";
            Application.version = "1.0.0";
            Directory.CreateDirectory(Application.dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            JavaPlugins.Install();
        }

        /// <summary>
        /// The folder holding 016_SelneTia, found above the given folder.
        /// </summary>
        public static string FindProject(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "016_SelneTia")))
                {
                    return dir.FullName;
                }
            }
            return null;
        }

        /// <summary>
        /// Registers the scenes and loads scene 0; it is built at the start of the first frame.
        /// </summary>
        public void Start()
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// A line for the debug console, from any thread.
        /// </summary>
        public void Type(string line)
        {
            _typed.Enqueue(line);
        }

        /// <summary>
        /// One frame: the lines typed since the last one go to the console, then the engine runs,
        /// unless the app is paused (in the background, where Android runs no frames).
        /// </summary>
        public void Frame()
        {
            string line;
            while (_typed.TryDequeue(out line))
            {
                if (line.StartsWith(TapPrefix, StringComparison.Ordinal))
                {
                    Tap(line.Substring(TapPrefix.Length).Trim());
                }
                else if (!Host(line.Trim().Split(' ')))
                {
                    Submit(line);
                }
            }
            if (!_paused)
            {
                Engine.Frame(FrameSeconds);
            }
        }

        /// <summary>
        /// Frames in real time, as the player runs them (the server answers in real time), until
        /// the condition holds or the seconds have passed; whether it held.
        /// </summary>
        public bool RunUntil(Func<bool> condition, float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (long frames = 1; clock.Elapsed.TotalSeconds < seconds; frames++)
            {
                Frame();
                if (condition())
                {
                    return true;
                }
                double due = frames * FrameSeconds - clock.Elapsed.TotalSeconds;
                if (due > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(due));
                }
            }
            return condition();
        }

        // The click the event system delivers to the button under the finger; as Unity's event
        // system, it logs an exception of a click handler and goes on.
        private static void Tap(string name)
        {
            GameObject found = GameObject.Find(name);
            IPointerClickHandler button = found == null ? null : found.GetComponent<IPointerClickHandler>();
            if (button == null)
            {
                UnityEngine.Debug.LogWarning("No active button or toggle named " + name + " to tap");
                return;
            }
            try
            {
                button.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        // The host's part of a typed line: "pause" leaves the app and "resume" returns to it;
        // "link URL" opens it with a link, its query handed over in PlayerPrefs as Android does;
        // "dialog submit|cancel [ID]" presses a native dialog's button. False for any other line.
        private bool Host(string[] words)
        {
            switch (words[0])
            {
                case "pause":
                    Pause(true);
                    return true;
                case "resume":
                    Pause(false);
                    return true;
                case "link":
                    Pause(true);
                    string link = words.Length > 1 ? words[1] : string.Empty;
                    PlayerPrefs.SetString(LaunchUrl, link.Substring(link.IndexOf('?') + 1));
                    Pause(false);
                    return true;
                case "dialog":
                    JavaPlugins.AnswerDialog(words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : null);
                    return true;
                default:
                    return false;
            }
        }

        // Android's order: focus goes before the pause and comes back after the resume.
        private void Pause(bool paused)
        {
            if (_paused == paused)
            {
                return;
            }
            _paused = paused;
            if (paused)
            {
                Engine.Focus(false);
            }
            Engine.Pause(paused);
            if (!paused)
            {
                Engine.Focus(true);
            }
        }

        // The console is the program's (made from the bootstrapper's prefab when config.json
        // enables it); it answers in the log.
        private static void Submit(string line)
        {
            DebugConsole console = DebugConsole.Instance;
            if (console == null)
            {
                UnityEngine.Debug.LogWarning("No debug console is open (config.json: debugConsoleEnabled); the line is dropped: " + line);
                return;
            }
            console.Submit(line);
        }
    }
}
