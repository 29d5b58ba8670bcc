using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using StandIn.Player;
using StandIn.Server;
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

        /// <summary>
        /// A folder's files, with their subfolders, copied to another; that one.
        /// </summary>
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
    }

    /// <summary>
    /// The program started in the test's own process as the Player starts it (bootstrapper, CoreTech,
    /// the main scene), against the server stand-in on a free port: its data with push (Faye) off, as a
    /// push client left connecting to a stopped server would mark the network down for the tests after
    /// this one, and its state prepared before it starts; the build's settings with config.json pointing
    /// at it. Dispose stops both and forgets the process's statics, as a new process would.
    /// </summary>
    internal sealed class InProcessStart : IDisposable
    {
        public readonly string Home;
        public readonly StandInServer Server;
        public readonly Player Player;

        public InProcessStart(string name, Action<ServerState> prepare)
        {
            Home = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
            Engine.Reset();
            ProcessStatics.Forget();
            FileManagerFactory.WipeAllPersistentData();
            var project = Player.FindProject(AppContext.BaseDirectory);
            var port = EngineLoop.FreePort();
            var data = EngineLoop.Copy(Path.Combine(project, "stubs", "Server", "data"), Path.Combine(Home, "data"));
            var init = Path.Combine(data, "init.json");
            File.WriteAllText(init, Regex.Replace(File.ReadAllText(init), "(\"faye\":[\\s\\S]*?\"enabled\": )true", "$1false"));
            Server = new StandInServer(port, data);
            prepare(Server.State);
            Server.Start();

            Player = new Player(project, Home);
            UnityEngine.Application.streamingAssetsPath = EngineLoop.Copy(UnityEngine.Application.streamingAssetsPath, Path.Combine(Home, "StreamingAssets"));
            var config = Path.Combine(UnityEngine.Application.streamingAssetsPath, "config.json");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8780", "127.0.0.1:" + port));
            Player.Start();
        }

        public void Dispose()
        {
            Server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            UnityEngine.AndroidJavaObject.JavaSide = null;
            Directory.Delete(Home, true);
        }
    }
}
