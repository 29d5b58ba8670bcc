using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Rewards
{
    /// <summary>
    /// The backend context on the server stand-in, whose init reply gives the reward multiplier
    /// levels x1, x1.5 and x2 at 0, 1000 and 5000 xp.
    /// </summary>
    internal sealed class RewardServer : IDisposable
    {
        /// <summary>
        /// A fresh directory for each instance, so one run's persistent files never reach another.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "rewards-" + Guid.NewGuid().ToString("N"));
        public readonly StandInServer Server;
        public readonly CoreTechContext Context = new CoreTechContext();

        public RewardServer()
        {
            // Statics left by an earlier test are cleared before anything is built.
            Engine.Reset();
            ProcessStatics.Forget();
            Directory.CreateDirectory(_root);
            Server = new StandInServer(EngineLoop.FreePort(), ServerData());
            Server.Start();

            var helper = new GameObject("UnityHelper").AddComponent<UnityHelper>();
            Context.Init("Cashman", "1.2.3", EnvironmentType.Staging, _root, helper, helper);
            Context.Atlas.Version = "1.2.3";
            // Runs after Init, so the first session starts with no persistent data.
            FileManagerFactory.WipeAllPersistentData();
        }

        /// <summary>
        /// A session start whose init reply gives the player this much multiplier xp.
        /// </summary>
        public void Init(long xp)
        {
            // Set before Atlas.Init so the init reply carries this xp; Init(1000), for example,
            // gives xp 1000 with multiplier 1.
            Server.State.User["reward_multiplier_info"] = JsonNode.Parse("{\"multiplier\": 1, \"xp\": " + xp + "}");
            IInitData init;
            // Run returns null when init succeeds; init itself is not used.
            Assert.Null(EngineLoop.Run(Context.Atlas.Init(EnvironmentType.Staging, Server.BaseUrl), out init));
        }

        public void Dispose()
        {
            Server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            Directory.Delete(_root, true);
        }

        private static string ServerData([CallerFilePath] string here = "")
        {
            // CallerFilePath gives this source file's path at compile time, so the stub data is
            // found relative to the source tree.
            return Path.Combine(Path.GetDirectoryName(here), "../../../stubs/Server/data");
        }
    }
}
