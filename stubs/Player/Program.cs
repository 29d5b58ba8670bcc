// Stands in for the Unity player executable: starts the build at scene 0 and runs it frame by frame in real time, reading debug-console lines from standard input; the log goes to the console.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine.Core;

namespace StandIn.Player
{
    /// <summary>
    /// Usage: Player [--home DIR] [--fresh] [--seconds N] [--streaming-assets DIR]. The home folder
    /// (default: a folder in the system's temporary folder) keeps the player's prefs, such as the
    /// API token, from one start to the next; --fresh empties it first, as a new install.
    /// --streaming-assets reads the build's StreamingAssets (config.json ...) from another folder,
    /// as a build made with other settings. Each line typed goes to the debug console ("User
    /// PrintServerBalance", "\"State Machine\" EnterShop": a group with a space in quotes),
    /// except the user's and the host's lines: "tap NAME", the user's tap on the active button of
    /// that name ("tap LoginAsGuestButton" on the login screen); "pause" and "resume", leaving and
    /// returning to the app (OnApplicationPause); "link URL", opening the app with a link (its
    /// query in PlayerPrefs launchUrl, as Android hands it over); "dialog submit|cancel [ID]",
    /// pressing a native dialog's button (the last one shown when no ID is given). Runs until
    /// Ctrl+C, the end of --seconds, or the program quitting.
    /// </summary>
    public static class Program
    {
        private static volatile bool _stop;

        public static int Main(string[] args)
        {
            string home = Path.Combine(Path.GetTempPath(), "selnetia-player");
            bool fresh = false;
            string streamingAssets = null;
            float seconds = float.PositiveInfinity;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--home" && i + 1 < args.Length)
                {
                    home = Path.GetFullPath(args[++i]);
                }
                else if (args[i] == "--streaming-assets" && i + 1 < args.Length)
                {
                    streamingAssets = Path.GetFullPath(args[++i]);
                }
                else if (args[i] == "--fresh")
                {
                    fresh = true;
                }
                else if (args[i] == "--seconds" && i + 1 < args.Length && float.TryParse(args[i + 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                {
                    i++;
                }
                else
                {
                    Console.Error.WriteLine("unknown argument: " + args[i]);
                    Console.Error.WriteLine("usage: Player [--home DIR] [--fresh] [--seconds N] [--streaming-assets DIR]");
                    return 2;
                }
            }

            string project = Player.FindProject(Directory.GetCurrentDirectory()) ?? Player.FindProject(AppContext.BaseDirectory);
            if (project == null)
            {
                Console.Error.WriteLine("016_SelneTia not found above the current folder: run the Player from the project");
                return 1;
            }
            if (fresh && Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }

            Player player = new Player(project, home);
            if (streamingAssets != null)
            {
                UnityEngine.Application.streamingAssetsPath = streamingAssets;
            }
            Console.WriteLine("Player: project {0}, home {1}; type debug-console commands, \"tap BUTTON\", \"pause\", \"resume\", \"link URL\" or \"dialog submit|cancel [ID]\", Ctrl+C to quit", project, home);

            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                _stop = true;
            };
            Thread input = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    player.Type(line);
                }
            });
            input.IsBackground = true;
            input.Start();

            player.Start();
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!_stop && !Engine.QuitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                player.Frame();
                frames++;
                double due = frames * Player.FrameSeconds - clock.Elapsed.TotalSeconds;
                if (due > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(due));
                }
            }
            Engine.Quit();
            return 0;
        }
    }
}
