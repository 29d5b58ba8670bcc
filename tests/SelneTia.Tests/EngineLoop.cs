using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SelneTia.CyleBex.Core.Promises;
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
    }
}
