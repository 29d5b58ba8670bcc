using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests
{
    /// <summary>
    /// What the tests against the server stand-in share: a free port, frames run until an answer comes, and
    /// the server's data and the build's settings for a start in the test's own process.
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

        /// <summary>
        /// The server stand-in's data copied to home/data with push (Faye) off: a push client left
        /// connecting to a stopped server would mark the network down for the tests after this one.
        /// </summary>
        public static string ServerDataWithoutPush(string project, string home)
        {
            var data = Copy(Path.Combine(project, "stubs", "Server", "data"), Path.Combine(home, "data"));
            var init = Path.Combine(data, "init.json");
            File.WriteAllText(init, Regex.Replace(File.ReadAllText(init), "(\"faye\":[\\s\\S]*?\"enabled\": )true", "$1false"));
            return data;
        }

        /// <summary>
        /// The build's streaming assets, the player's from now, copied to home with config.json pointing at
        /// the server on that port.
        /// </summary>
        public static void StreamingAssetsFor(int port, string home)
        {
            UnityEngine.Application.streamingAssetsPath = Copy(UnityEngine.Application.streamingAssetsPath, Path.Combine(home, "StreamingAssets"));
            var config = Path.Combine(UnityEngine.Application.streamingAssetsPath, "config.json");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8780", "127.0.0.1:" + port));
        }

        private static string Copy(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return to;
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
