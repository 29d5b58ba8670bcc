using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using CodeTitans.JSon;
using SelneTia.Cashman.Models.Missions;
using SelneTia.Cashman.Models.PiggyBank;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Collectables.Model.Impl;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Collectables;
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
using StandIn.Player;
using UnityEngine;
using UnityEngine.Core;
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
        private readonly object[] _settings;

        public LobbyModelsTests()
        {
            Engine.Reset();
            ForgetProcessStatics();
            Directory.CreateDirectory(_root);
            // The build's folders and the Java side of its plugins, as the Player sets them (put
            // back after the test, with the engine's own settings).
            _settings = new object[] { UnityEngine.Application.dataPath, UnityEngine.Application.streamingAssetsPath,
                UnityEngine.Application.persistentDataPath, UnityEngine.Application.temporaryCachePath, Engine.ResourcesFolder,
                UnityEngine.Application.platform, UnityEngine.Application.productName, UnityEngine.Application.version };
            new Player(Player.FindProject(Here()), _root);
            // The build's scenes and the assets its Resources hold that are no text files.
            Scenes.Register();
            var helper = new GameObject("CoreTechInternal").AddComponent<UnityHelper>();
            _context.Init("SelneTia", "1.2.7", EnvironmentType.Staging, _root, helper, helper);
            ApplicationConfigurationStorage.Instance.SetCoreTechContext(_context);

            // The main scene as the Player builds it: the locator with its scene models and the
            // CoreTech components under it.
            Engine.Build(Scenes.BuildMain);
            _locator = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>();
        }

        private static string Here([CallerFilePath] string here = "")
        {
            return Path.GetDirectoryName(here);
        }

        public void Dispose()
        {
            Engine.Reset();
            UnityEngine.Application.dataPath = (string)_settings[0];
            UnityEngine.Application.streamingAssetsPath = (string)_settings[1];
            UnityEngine.Application.persistentDataPath = (string)_settings[2];
            UnityEngine.Application.temporaryCachePath = (string)_settings[3];
            Engine.ResourcesFolder = (string)_settings[4];
            UnityEngine.Application.platform = (RuntimePlatform)_settings[5];
            UnityEngine.Application.productName = (string)_settings[6];
            UnityEngine.Application.version = (string)_settings[7];
            AndroidJavaObject.JavaSide = null;
            ForgetProcessStatics();
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Besides the statics all scene tests forget, the program keeps one router table,
        /// collectables service and reply splitter per process, which outlive Engine.Reset: each
        /// test's scene starts them anew, as a new process would.
        /// </summary>
        private static void ForgetProcessStatics()
        {
            ProcessStatics.Forget();
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            // Every router shares one subscriber table, which would keep the models of earlier scenes.
            var routers = typeof(AtlasComponent).Assembly.GetType("SelneTia.CyleBex.Integration.Routing.Impl.DataRouterService")
                .GetField("Routers", flags).GetValue(null);
            ((IDictionary)routers.GetType().GetField("_collection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(routers)).Clear();
            // The collectables service is made once, on the first context.
            typeof(CollectablesServiceFactory).GetField("_instance", flags).SetValue(null, null);
            // The splitter of composite replies keeps the first context's router.
            typeof(AtlasComponent).Assembly.GetType("SelneTia.CyleBex.Integration.Atlas.Impl.AtlasService+DataSplitter")
                .GetField("_instance", flags).SetValue(null, null);
        }

        /// <summary>
        /// Runs frames until done, for at most ten seconds (downloads finish on other threads).
        /// </summary>
        private static void Frames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Engine.Frame(0.02f);
                Thread.Sleep(2);
            }
        }

        private T Model<T>() where T : class, IModel
        {
            return _locator.Get<T>();
        }

        private void Publish<T>(string json) where T : class
        {
            _context.Router.Publish(ServerData.Read<T>(json));
        }

        // The collectables reply as the collectables service hands it on.
        private void PublishCollectables(string reply)
        {
            _context.Router.Publish<ICollectablesResponse>(new JSonReader().ReadAsJSonObject(reply).ToObject<CollectablesResponse>());
        }

        private void Init()
        {
            _context.Router.Publish(InitWith(""));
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
        public void NotificationsReachTheListenersOfTheirTypeThatStaySubscribed()
        {
            var notifications = Model<SelneTia.JalraTo.Mvp.Models.Notifications.ICashmanNotificationsModel>();
            notifications.IsEnabled = true;
            int first = 0, second = 0;
            Action<SelneTia.JalraTo.Mvp.Models.Notifications.CashmanJackpotWinNotification> firstListener = n => first++;
            notifications.Subscribe(firstListener);
            notifications.Subscribe<SelneTia.JalraTo.Mvp.Models.Notifications.CashmanJackpotWinNotification>(n => second++);

            notifications.Unsubscribe(firstListener);
            notifications.ShowJackpotWinNotification(null);

            Assert.Equal(0, first);
            Assert.Equal(1, second);
        }

        [Fact]
        public void DeviceSpecificationOnAnIOSDeviceIsTheIOSEntryForItsModel()
        {
            // The build's device database as the model loaded it, with this device's model in its
            // iOS list; the Player runs as an iOS device (Dispose puts the platform back).
            var entry = new SelneTia.JalraTo.Utilities.CustomDeviceSpecification { ModelName = SystemInfo.deviceModel };
            var database = Resources.Load<SelneTia.JalraTo.Data.DeviceInformation.CustomDeviceInfoDatabase>("Configuration/CustomDeviceInfoDatabase");
            ((System.Collections.Generic.List<SelneTia.JalraTo.Utilities.CustomDeviceSpecification>)database.GetType()
                .GetField("_customDeviceIOSSpecificationList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(database)).Add(entry);
            UnityEngine.Application.platform = RuntimePlatform.IPhonePlayer;

            Assert.Same(entry, Model<SelneTia.JalraTo.Utilities.ICustomDeviceSpecificationModel>().GetCustomDeviceSpecification());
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

            // An older version than init's 3 is dropped; a player without a version always counts.
            Publish<IBonusesCollectedData>("{'user': {'balance': 1, 'update_version': 2}, 'bonuses': []}");
            Assert.Equal(125000, wallet.ServerBalance.Value);
            Publish<IBonusesCollectedData>("{'user': {'balance': 7}, 'bonuses': []}");
            Assert.Equal(7, wallet.ServerBalance.Value);
        }

        /// <summary>
        /// The server's CRM push, its image a file here; frames run until the offer's image is
        /// downloaded and the CRM model holds it.
        /// </summary>
        private void PushCrm(ICashmanCrmModel crm)
        {
            var image = Path.Combine(_root, "offer_1.png");
            File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71 });
            Publish<ICrm>(ServerFile("pushes/show_crm.json").Replace("http://127.0.0.1:8780/crm/offer_1.png", "file://" + image));
            Frames(() => crm.Crm.Value != null);
        }

        [Fact]
        public void CrmModelHoldsTheOfferTheServerPushed()
        {
            var crm = Model<ICashmanCrmModel>();
            Init();

            PushCrm(crm);

            Assert.Equal("1", crm.Crm.Value.OfferId);
            Assert.True(crm.IsValidCrm(crm.Crm.Value));
        }

        [Fact]
        public void CrmInUseIsHeldUntilClearedAndOnlyTheCurrentOfferTakesActions()
        {
            var crm = Model<ICashmanCrmModel>();
            Init();
            PushCrm(crm);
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
            PublishCollectables(reply);

            Assert.Equal(1, collectables.CurrentAlbum.Value.Id);
            Assert.Equal(0f, collectables.CurrentAlbum.Value.AverageProgress);

            reply = reply.Replace("\"1\": \"Uncollected\"", "\"1\": \"Collected\"");
            PublishCollectables(reply);

            Assert.Equal(1f / 4f, collectables.CurrentAlbum.Value.AverageProgress, 3);
        }

        [Fact]
        public void CollectablesSetDropsTheItemsTheSeasonNoLongerLists()
        {
            var collectables = Model<ICashmanCollectablesModel>();
            Init();
            var reply = ServerFile("collectables.json");
            PublishCollectables(reply);

            // The season's set no longer holds its last item, nor the player's status.
            reply = Regex.Replace(reply, @",\s*\{ ""id"": 4, ""name"": ""Bar""[^}]*\}", "").Replace(", \"4\": \"Uncollected\"", "");
            PublishCollectables(reply);

            Assert.Equal(new[] { "Cherry", "Bell", "Seven" }, collectables.CurrentAlbum.Value.Sets.Single().Items.Select(item => item.Name));
        }

        [Fact]
        public void CollectablesAlbumWithoutATradePriceOffersNoTrade()
        {
            var collectables = Model<ICashmanCollectablesModel>();
            Init();
            var reply = ServerFile("collectables.json").Replace("\"trade_price\": 2, ", "");
            PublishCollectables(reply);

            Assert.False(collectables.CurrentAlbum.Value.CanAffordTrade);
            Assert.False(collectables.CurrentAlbum.Value.IsTradeAvailable);
        }

        [Fact]
        public void CollectablesSetHoldsTheCompletionRewardTheServerListsUncollected()
        {
            var collectables = Model<ICashmanCollectablesModel>();
            Init();
            PublishCollectables(ServerFile("collectables.json"));

            _context.Router.Publish(ServerData.Read<IUncollectedRewardsData>("{'uncollected_rewards': [{'uncollected_reward_id': 5, 'source': 'set_completion', " +
                "'linked_id': '1', 'item': {'id': 1, 'type': 'coins', 'value': 25000}, 'collected': false}]}").UncollectedRewards);

            Assert.Equal(new[] { 1 }, collectables.CurrentAlbum.Value.Sets.Single().UncollectedRewards.Select(reward => reward.Id));
        }

        [Fact]
        public void MissionsModelShowsTheObjectivesOfTheCurrentMission()
        {
            var missions = Model<ICashmanMissionsModel>();
            Init();
            // A lobby of one game, as a game update brings it.
            _context.Router.Publish(ServerData.Init("", new[] { "1" }, DomainsFile()).GamesConfiguration);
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
            _context.Router.Publish(InitWith(PiggyBank + ","));
            Assert.Equal(1500, piggy.PiggyBank.Value.CurrentBalance);
            Assert.Equal(PiggyBankProgressState.State1, piggy.PiggyBankState.Value);

            Publish<IPiggyBankUpdate>("{'current_balance': 4200, 'current_perc_balance': 42.0, 'notify_user': false, 'display_level': 'State2'}");

            Assert.Equal(PiggyBankProgressState.State2, piggy.PiggyBankState.Value);
        }

        [Fact]
        public void PiggyBankStaysLockedBelowItsUnlockLevelAndKeepsItsStateWithoutADisplayLevel()
        {
            var piggy = Model<ICashmanPiggyBankModel>();
            _context.Router.Publish(InitWith(PiggyBank.Replace("'unlock_level': 2", "'unlock_level': 9") + ","));
            Assert.True(piggy.IsPiggyBankLocked);
            Assert.Equal(PiggyBankProgressState.Locked, piggy.PiggyBankState.Value);

            _context.Router.Publish(InitWith(PiggyBank + ","));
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
            Frames(() => outcome.State != SelneTia.CyleBex.Core.Promises.BasePromise.PromiseState.Pending);

            AssetBundlesMetafileManager metafiles = null;
            outcome.Then(result => metafiles = result);
            // The server's entry wins over the app's own.
            Assert.Equal(2048, metafiles.GetFileSize("lobby"));
            Assert.Same(outcome, manager.InitializeMetafileManager());
        }

        /// <summary>
        /// A path in the domain tests' folder, where ServerData finds its init reply.
        /// </summary>
        private static string DomainsFile([CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "..", "Domains", "ServerData.cs");
        }

        /// <summary>
        /// The init reply of the domain tests with the asset bundle root and reward multipliers the
        /// server always sends, and this member added.
        /// </summary>
        private static IInitData InitWith(string member, [CallerFilePath] string here = "")
        {
            var text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "..", "Domains", "init.json"));
            // No push server listens here: the push client stays off, as a failed connection would
            // mark the process's reachability down for the tests after this one.
            text = Regex.Replace(text, "(\"faye\": \\{[^}]*\"enabled\": )true", "$1false");
            return ServerData.Read<IInitData>(text.Replace("\"vip_group\": \"silver\",", "\"vip_group\": \"silver\", " +
                "'assets': {'unity_asset_bundles_root': 'http://127.0.0.1:8780/bundles'}, " +
                "'reward_multiplier_settings': {'xp_multipliers': [{'value': 1.0, 'xp_required': 0}]}, " + member));
        }
    }
}
