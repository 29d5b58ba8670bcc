using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using CodeTitans.JSon;
using SelneTia.Cashman.Models.Missions;
using SelneTia.Cashman.Models.PiggyBank;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Collectables.Model.Impl;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.CashmanAbTest;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.Tests.Domains;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.EventSystems;
using Xunit;

namespace SelneTia.Tests.Models
{
    /// <summary>
    /// The lobby's models as the main scene's ApplicationModelLocator makes them, on the context the
    /// bootstrapper builds and stores, fed the server's replies and pushes through the context's
    /// router, where the backend services publish what they read.
    /// </summary>
    [Collection("Engine")]
    public class LobbyModelsTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "models-" + Guid.NewGuid().ToString("N"));
        private readonly CoreTechContext _context = new CoreTechContext();
        private readonly ApplicationModelLocator _locator;

        public LobbyModelsTests()
        {
            Engine.Reset();
            Directory.CreateDirectory(_root);
            var helper = new GameObject("CoreTechInternal").AddComponent<UnityHelper>();
            _context.Init("SelneTia", "1.2.7", EnvironmentType.Staging, _root, helper, helper);
            ApplicationConfigurationStorage.Instance.SetCoreTechContext(_context);

            // The main scene's objects: the event system the application model reads, the locator
            // with the configuration model and the CoreTech components under it.
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
            var root = new GameObject("ApplicationModelLocator");
            _locator = root.AddComponent<ApplicationModelLocator>();
            var configuration = root.AddComponent<ApplicationConfigurationModel>();
            typeof(ApplicationConfigurationModel).GetField("_canvas", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(configuration, new GameObject("Canvas").AddComponent<Canvas>());
            var coreTech = new GameObject("CoreTech");
            coreTech.transform.SetParent(root.transform);
            coreTech.AddComponent<DataRouterComponent>();
            coreTech.AddComponent<AtlasComponent>();
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(_root, true);
        }

        private T Model<T>() where T : class, IModel
        {
            return _locator.Get<T>();
        }

        private void Publish<T>(string json) where T : class
        {
            _context.Router.Publish(ServerData.Read<T>(json));
        }

        private void Init()
        {
            var init = ServerData.Init("", new string[0]);
            _context.Router.Publish(init);
        }

        /// <summary>
        /// A file of the server stand-in's data, its notes and time templates filled as the server
        /// fills them.
        /// </summary>
        private static string ServerFile(string name, [CallerFilePath] string here = "")
        {
            var path = Path.Combine(Path.GetDirectoryName(here), "..", "..", "..", "stubs", "Server", "data", name);
            var text = string.Join("\n", File.ReadAllLines(path).Where(line => !line.TrimStart().StartsWith("//")));
            return Regex.Replace(text, @"\{\{(now_ms|now_ticks)([+-]\d+)d\}\}", match =>
            {
                var time = DateTime.UtcNow.AddDays(int.Parse(match.Groups[2].Value));
                return match.Groups[1].Value == "now_ms" ? new DateTimeOffset(time).ToUnixTimeMilliseconds().ToString() : time.Ticks.ToString();
            }).Replace("{{base_url}}", "http://127.0.0.1:8780");
        }

        [Fact]
        public void LocatorMakesTheModelsThePresentersAskForOnTheBootstrappersContext()
        {
            Assert.NotNull(Model<ICashmanWalletModel>());
            Assert.NotNull(Model<ICashmanCrmModel>());
            Assert.NotNull(Model<ICashmanCollectablesModel>());
            Assert.NotNull(Model<ICashmanMissionsModel>());
            Assert.NotNull(Model<ICashmanPiggyBankModel>());
            Assert.NotNull(Model<SelneTia.JalraTo.Mvp.Models.IGDPRModel>());
            Assert.NotNull(Model<SelneTia.JalraTo.Mvp.Models.Actions.IActionsModel>());
            Assert.NotNull(Model<SelneTia.JalraTo.Mvp.Models.Application.ICashmanApplicationModel>());
            Assert.NotNull(Model<SelneTia.JalraTo.Mvp.Models.Game.ICashmanGameModel>());
            Assert.Same(_context, _locator.GetCoreTechContext());
        }

        [Fact]
        public void WalletTakesTheBalanceTheCollectReplyCarries()
        {
            var wallet = Model<ICashmanWalletModel>();
            Init();
            Assert.Equal(125000, wallet.ServerBalance.Value);

            // The collect reply's player reaches the wallet through the Atlas service's splitter.
            Publish<IBonusesCollectedData>("{'user': {'balance': 130000, 'update_version': 4}, 'bonuses': []}");

            Assert.Equal(130000, wallet.ServerBalance.Value);
            Assert.False(wallet.IsBalanceSynchronized);
        }

        [Fact]
        public void WalletKeepsOnlyNewerPlayerBalances()
        {
            var wallet = Model<ICashmanWalletModel>();
            Init();

            Publish<IPlayer>("{'balance': 1, 'update_version': 2}");
            Assert.Equal(125000, wallet.ServerBalance.Value);
            Publish<IPlayer>("{'balance': 7}");
            Assert.Equal(7, wallet.ServerBalance.Value);
        }

        [Fact]
        public void CrmModelHoldsTheOfferTheServerPushed()
        {
            var crm = Model<ICashmanCrmModel>();
            Init();

            Publish<ICrm>(ServerFile("pushes/show_crm.json"));

            Assert.Equal("1", crm.Crm.Value.OfferId);
            Assert.True(crm.IsValidCrm(crm.Crm.Value));
        }

        [Fact]
        public void CrmInUseIsHeldUntilClearedAndOnlyTheCurrentOfferTakesActions()
        {
            var crm = Model<ICashmanCrmModel>();
            Init();
            Publish<ICrm>(ServerFile("pushes/show_crm.json"));
            var offer = crm.Crm.Value;

            Assert.Same(offer, crm.GetCrmPayload());
            Assert.False(crm.IsValidCrm(offer));
            crm.ClearCrm();
            Assert.True(crm.IsValidCrm(offer));

            // Actions on an offer that is neither the current one nor a banner fail at once.
            Assert.Equal(SelneTia.CyleBex.Core.Promises.BasePromise.PromiseState.Rejected, crm.ShownCrm(null).State);
        }

        [Fact]
        public void CollectablesAlbumProgressFollowsTheItemsTheServerMarksCollected()
        {
            var collectables = Model<ICashmanCollectablesModel>();
            Init();
            var reply = ServerFile("collectables.json");
            _context.Router.Publish<ICollectablesResponse>(new JSonReader().ReadAsJSonObject(reply).ToObject<CollectablesResponse>());

            Assert.Equal(1, collectables.CurrentAlbum.Value.Id);
            Assert.Equal(0f, collectables.CurrentAlbum.Value.AverageProgress);

            reply = reply.Replace("\"1\": \"Uncollected\"", "\"1\": \"Collected\"");
            _context.Router.Publish<ICollectablesResponse>(new JSonReader().ReadAsJSonObject(reply).ToObject<CollectablesResponse>());

            Assert.Equal(1f / 3f, collectables.CurrentAlbum.Value.AverageProgress, 3);
        }

        [Fact]
        public void MissionsModelShowsTheObjectivesOfTheCurrentMission()
        {
            var missions = Model<ICashmanMissionsModel>();
            _context.Router.Publish(ServerData.Init("", new[] { "1" }));
            Publish<IMissionsData>("{'missions': [{'instance_id': 'm1', 'name': 'm1', 'start_time': " + ServerData.Epoch(-60) +
                ", 'end_time': " + ServerData.Epoch(3600) + ", 'game_assignment': 'all', 'objectives': [{'instance_id': 'o1', " +
                "'status': 'in_progress', 'type': 'total_spins', 'targets': [{'type': 'incremental', 'value': 3, 'target_value': 10}], " +
                "'rewards': [{'id': 11, 'type': 'coins', 'value': 500}]}], 'rewards': [{'id': 12, 'type': 'coins', 'value': 1000}]}]}");

            missions.Synchronize();

            Assert.Equal("m1", missions.CurrentMission.Value.Name);
            Assert.Equal(0.3f, missions.CurrentMission.Value.AccumulatedProgress, 3);
            Assert.Single(missions.CurrentMission.Value);
        }

        private const string PiggyBank = "'piggy_bank': {'id': 1, 'name': 'piggy', 'unlock_level': 2, 'seed_amount': 1000, " +
            "'current_balance': 1500, 'current_perc_balance': 15.0, 'display_level': 'State1', 'display_text': ''}";

        [Fact]
        public void PiggyBankFillsWithTheServersProgressUpdates()
        {
            var piggy = Model<ICashmanPiggyBankModel>();
            _context.Router.Publish(ServerData.Read<IInitData>(InitWith(PiggyBank)));
            Assert.Equal(1500, piggy.PiggyBank.Value.CurrentBalance);
            Assert.Equal(PiggyBankProgressState.State1, piggy.PiggyBankState.Value);

            Publish<IPiggyBankUpdate>("{'current_balance': 4200, 'current_perc_balance': 42.0, 'notify_user': false, 'display_level': 'State2'}");

            Assert.Equal(4200, piggy.PiggyBankUpdate.Value.CurrentBalance);
            Assert.Equal(PiggyBankProgressState.State2, piggy.PiggyBankState.Value);
        }

        [Fact]
        public void PiggyBankStaysLockedBelowItsUnlockLevelAndKeepsItsStateWithoutADisplayLevel()
        {
            var piggy = Model<ICashmanPiggyBankModel>();
            _context.Router.Publish(ServerData.Read<IInitData>(InitWith(PiggyBank.Replace("'unlock_level': 2", "'unlock_level': 9"))));
            Assert.True(piggy.IsPiggyBankLocked);
            Assert.Equal(PiggyBankProgressState.Locked, piggy.PiggyBankState.Value);

            _context.Router.Publish(ServerData.Read<IInitData>(InitWith(PiggyBank)));
            Publish<IPiggyBankUpdate>("{'current_balance': 1600, 'current_perc_balance': 16.0, 'notify_user': false}");
            Assert.Equal(PiggyBankProgressState.State1, piggy.PiggyBankState.Value);
        }

        private static string Metafiles(long size)
        {
            return "{\"BundleInfos\": [{\"BundleName\": \"lobby\", \"Hash\": \"00000000000000000000000000000001\", \"CRC\": \"1\", \"FileSize\": " + size + "}]}";
        }

        [Fact]
        public void BundleMetafilesAreDownloadedOnTheFirstRequestOnly()
        {
            // Bundles on a CDN, with the server's and the app's own copy of the metafile.
            Engine.AddResource("AssetBundleConfigInfo", new TextAsset("{\"BundleLocation\": " + (int)BundleLocationEnum.CDN + "}"));
            var platform = AssetUtility.GetPlatformName(null);
            var cdn = Path.Combine(_root, "cdn");
            UnityEngine.Application.streamingAssetsPath = Path.Combine(_root, "streaming");
            Directory.CreateDirectory(Path.Combine(cdn, platform));
            Directory.CreateDirectory(Path.Combine(UnityEngine.Application.streamingAssetsPath, "AssetBundles", platform));
            File.WriteAllText(Path.Combine(cdn, platform, "Metafiles.json"), Metafiles(2048));
            File.WriteAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, "AssetBundles", platform, "Metafiles.json"), Metafiles(1024));
            var manager = new AssetBundleResourceManager(_context.Downloader, Model<ICashmanAbTestModel>());
            manager.ConfigureAssetBundleFromCDN("file://" + cdn);

            var outcome = manager.InitializeMetafileManager();
            for (var frame = 0; frame < 100 && outcome.State == SelneTia.CyleBex.Core.Promises.BasePromise.PromiseState.Pending; frame++)
            {
                Engine.Frame(0.02f);
            }

            AssetBundlesMetafileManager metafiles = null;
            outcome.Then(result => metafiles = result);
            // The server's entry wins over the app's own.
            Assert.Equal(2048, metafiles.GetFileSize("lobby"));
            Assert.Same(outcome, manager.InitializeMetafileManager());
        }

        private static string InitWith(string member, [CallerFilePath] string here = "")
        {
            var text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "..", "Domains", "init.json"));
            return text.Replace("\"vip_group\": \"silver\",", "\"vip_group\": \"silver\", " + member.Replace('\'', '"') + ",");
        }
    }
}
