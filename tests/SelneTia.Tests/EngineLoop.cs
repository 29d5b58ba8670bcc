using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text.RegularExpressions;
using SelneTia.CyleBex.Core.Promises;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests
{
    /// <summary>
    /// What the tests against the server stand-in share: a free port, and frames run until an answer comes.
    /// </summary>
    internal static class EngineLoop
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The server stand-in on a free port, its data the stand-in's copied to that folder with
        /// push (Faye) off: a push client left connecting to a stopped server would mark the
        /// network down for the tests after this one.
        /// </summary>
        public static StandInServer Server(string data)
        {
            Copy(Path.Combine(Player.FindProject(AppContext.BaseDirectory), "stubs", "Server", "data"), data);
            var init = Path.Combine(data, "init.json");
            File.WriteAllText(init, Regex.Replace(File.ReadAllText(init), "(\"faye\":[\\s\\S]*?\"enabled\": )true", "$1false"));
            return new StandInServer(FreePort(), data);
        }

        /// <summary>
        /// The Player of a start in this process on a new install in that home, the build's
        /// StreamingAssets copied there with config.json pointing at the server; started.
        /// </summary>
        public static Player StartPlayer(string home, StandInServer server)
        {
            var player = new Player(Player.FindProject(AppContext.BaseDirectory), home);
            Application.streamingAssetsPath = Copy(Application.streamingAssetsPath, Path.Combine(home, "StreamingAssets"));
            var config = Path.Combine(Application.streamingAssetsPath, "config.json");
            File.WriteAllText(config, File.ReadAllText(config).Replace("http://127.0.0.1:8780", server.BaseUrl));
            player.Start();
            return player;
        }

        public static string Copy(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return to;
        }

        /// <summary>
        /// Runs frames until the promise settles; its value, or the error it failed with.
        /// </summary>
        public static Exception Run<T>(IPromise<T> promise, out T value)
        {
            var result = default(T);
            Exception error = null;
            promise.Then(v => result = v).Fail(e => error = e);
            Frames(() => promise.State != BasePromise.PromiseState.Pending);
            value = result;
            return error;
        }

        public static void Frames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "no answer in time");
                Engine.Frame(0.02f);
                Thread.Sleep(2);
            }
        }
    }
}
