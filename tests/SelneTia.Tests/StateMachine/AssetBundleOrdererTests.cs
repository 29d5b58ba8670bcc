using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using SelneTia.Cashman.Models.Missions;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.Tests.Domains;
using UnityEngine;
using UnityEngine.Core;
using Xunit;
using AssetBundleResource = SelneTia.JalraTo.Mvp.Models.Assets.Bundle.AssetBundleResource;

namespace SelneTia.Tests.StateMachine
{
	/// <summary>
	/// The asset-bundle inventory read from its AssetBundleSettings resource, and the orderers that
	/// rewrite its download priorities: game tiles in lobby order, collectables by season, album and set.
	/// </summary>
	[Collection("Engine")]
	public class AssetBundleOrdererTests : IDisposable
	{
		/// <summary>
		/// The scene's locator as the orderers find it, holding the one model they ask for.
		/// </summary>
		private class MissionsLocator : ApplicationModelLocator
		{
			protected override void CreateModels()
			{
				AddModel(new CashmanMissionsModel());
			}
		}

		/// <summary>
		/// The bundle scheduler on a full disk.
		/// </summary>
		private class FullDiskScheduler : AssetBundleScheduler
		{
			public FullDiskScheduler() : base(new AssetBundleCacher(), null, null, null)
			{
			}

			protected override bool IsOutOfDiskSpace()
			{
				return true;
			}
		}

		private readonly string _root = Path.Combine(Path.GetTempPath(), "orderers-" + Guid.NewGuid().ToString("N"));
		private GameObject _models;

		public AssetBundleOrdererTests()
		{
			ProcessStatics.Forget();
			Engine.Reset();
		}

		public void Dispose()
		{
			// Destroyed first, so its models leave the (static) data router before the next test.
			if (_models != null)
			{
				UnityEngine.Object.DestroyImmediate(_models);
			}
			ProcessStatics.Forget();
			Engine.Reset();
			if (Directory.Exists(_root))
			{
				Directory.Delete(_root, true);
			}
		}

		/// <summary>
		/// The backend context as the bootstrapper builds it; server data reaches its services
		/// through its router, as Atlas publishes each reply.
		/// </summary>
		private CoreTechContext Context()
		{
			Directory.CreateDirectory(_root);
			var context = new CoreTechContext();
			var helper = new GameObject("UnityHelper").AddComponent<UnityHelper>();
			context.Init("Cashman", "1.2.3", EnvironmentType.Staging, _root, helper, helper);
			ApplicationConfigurationStorage.Instance.SetCoreTechContext(context);
			return context;
		}

		private static AssetBundleInventory Inventory(params AssetBundleDownloadInfo[] items)
		{
			var settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
			settings.Items = items.ToList();
			Engine.AddResource("AssetBundleSettings", settings);
			return new AssetBundleInventory();
		}

		private static string[] DownloadOrder(AssetBundleInventory inventory)
		{
			// The order the bundle scheduler downloads them in (their CompareTo): lowest Order first.
			return inventory.Items.OrderBy(item => item.Order).Select(item => item.Name).ToArray();
		}

		// The lobby data of the domain tests' init reply (ServerData reads it beside its caller).
		private static string DomainsData([CallerFilePath] string here = "")
		{
			return Path.Combine(Path.GetDirectoryName(here), "..", "Domains", "ServerData.cs");
		}

		[Fact]
		public void GameTilesAreQueuedInLobbyOrder_TheCurrentMissionsGamesFirst_AtlasBeforeTexturesBeforeTheRest()
		{
			var context = Context();
			_models = new GameObject("Models");
			var missions = _models.AddComponent<MissionsLocator>().Get<ICashmanMissionsModel>();
			var inventory = Inventory(
				new AssetBundleDownloadInfo("gametiles_gamma"),
				new AssetBundleDownloadInfo("gametiles_alpha_textures"),
				new AssetBundleDownloadInfo("gametiles_alpha_atlas"),
				new AssetBundleDownloadInfo("collectables_shared_atlas"));
			inventory.SetPriorityOffset(500, new[] { "gametiles_alpha_atlas" });
			var init = ServerData.Init("", new[] { "1, 'spritesheet_name': 'Alpha'", "2, 'spritesheet_name': 'beta'", "3, 'spritesheet_name': 'gamma'" }, DomainsData());
			var lobby = new[] { init.GamesConfiguration.Games[1], init.GamesConfiguration.Games[2], init.GamesConfiguration.Games[3] };

			// No current mission: the lobby's order; a game with no bundle still takes its slot.
			inventory.GameTilesOrderer.SetDownloadPriorityForTiles(lobby);
			Assert.Equal(new[] { "gametiles_alpha_atlas", "gametiles_alpha_textures", "gametiles_gamma", "collectables_shared_atlas" }, DownloadOrder(inventory));
			// Slots 40 apart below the offset (-120, -80, -40); atlas -3, textures -2, else +1; -3 a name part.
			Assert.Equal(new[] { -42, -128, -129, 0 }, inventory.Items.Select(item => item.DownloadPriorityBase));
			// An earlier offset is cleared.
			Assert.Equal((int)AssetBundleDownloadPriority.SERVER - 129, inventory.GetItem("gametiles_alpha_atlas").GetDownloadPriority());

			// The server's mission on game 3 becomes the current one: its tile takes the first slot.
			context.Router.Publish<IGamesConfiguration>(init.GamesConfiguration);
			context.Router.Publish(ServerData.Read<IMissionsData>("{'missions': [{'instance_id': 'm1', 'name': 'm1', 'start_time': " + ServerData.Epoch(-60) +
				", 'end_time': " + ServerData.Epoch(3600) + ", 'game_assignment': 'list', 'game_ids': ['3']}]}"));
			missions.Synchronize();
			Assert.True(missions.HasCurrentMission);
			inventory.GameTilesOrderer.SetDownloadPriorityForTiles(lobby);
			Assert.Equal(new[] { "gametiles_gamma", "gametiles_alpha_atlas", "gametiles_alpha_textures", "collectables_shared_atlas" }, DownloadOrder(inventory));
			Assert.Equal(new[] { -122, -88, -89, 0 }, inventory.Items.Select(item => item.DownloadPriorityBase));
		}

		[Fact]
		public void CollectablesAreQueuedSharedBoxesSeasonsSetsThenViews()
		{
			var inventory = Inventory(
				new AssetBundleDownloadInfo("collectables_views_data"),
				new AssetBundleDownloadInfo("collectables_season_1_album_3_set_2_item_texture"),
				new AssetBundleDownloadInfo("collectables_season_1_album_2_set_3_background_atlas"),
				new AssetBundleDownloadInfo("collectables_season_1_album_2_set_3_item_texture"),
				new AssetBundleDownloadInfo("collectables_season_1_album_1_atlas"),
				new AssetBundleDownloadInfo("collectables_boxes_atlas"),
				new AssetBundleDownloadInfo("collectables_shared_texture"),
				new AssetBundleDownloadInfo("collectables_season_1_album_2_set_3_item_atlas", AssetBundleDownloadPriority.LOCAL),
				new AssetBundleDownloadInfo("gametiles_alpha_atlas"));

			// Built over the inventory's items, as the inventory builds its game-tiles orderer.
			new AssetBundelInventoryCollectablesOrderer(() => inventory.Items).Reorder();

			Assert.Equal(new[]
			{
				"collectables_season_1_album_2_set_3_item_atlas", "gametiles_alpha_atlas", "collectables_shared_texture", "collectables_boxes_atlas",
				"collectables_season_1_album_1_atlas", "collectables_season_1_album_2_set_3_item_texture", "collectables_season_1_album_2_set_3_background_atlas",
				"collectables_season_1_album_3_set_2_item_texture", "collectables_views_data"
			}, DownloadOrder(inventory));
			// 5000, +24 for a season, +10 x (set + 10 x album), item 1-3 / background 3-5 by atlas or texture;
			// an embedded bundle only by its suffix; other bundles untouched.
			Assert.Equal(new[] { 7000, 5347, 5258, 5257, 5025, 5009, 5002, 5001, 0 }, inventory.Items.Select(item => item.DownloadPriorityBase));
		}

		[Fact]
		public void ABundlesKindIsItsInventoryEntrys_ElseItsNamePrefix()
		{
			var inventory = Inventory(
				new AssetBundleDownloadInfo("gametiles_alpha_atlas"),
				new AssetBundleDownloadInfo("gametiles_base_atlas", AssetBundleDownloadPriority.LOCAL),
				new AssetBundleDownloadInfo("collectables_shared_atlas", AssetBundleDownloadPriority.LOCAL));

			Assert.Equal("alpha", inventory.GetItem("gametiles_alpha_atlas").GameSpriteSheetName);
			Assert.Equal(string.Empty, inventory.GetItem("gametiles_base_atlas").GameSpriteSheetName);
			Assert.True(inventory.IsGameTileBundle("gametiles_alpha_atlas"));
			// Embedded bundles are never downloaded, whatever their prefix.
			Assert.False(inventory.IsGameTileBundle("gametiles_base_atlas"));
			Assert.False(inventory.IsCollectableBundle("collectables_shared_atlas"));
			Assert.True(inventory.IsAssetMarkedAsEmbedded("gametiles_base_atlas.hd"));
			Assert.False(inventory.IsAssetMarkedAsEmbedded("gametiles_alpha_atlas.hd"));
			// Names the inventory does not hold go by their prefix.
			Assert.True(inventory.IsGameTileBundle("gametiles_zeta"));
			Assert.True(inventory.IsCollectableBundle("collectables_season_2_data"));
			Assert.False(inventory.IsGameTileBundle("gametiles"));
			Assert.Throws<ArgumentException>(() => inventory.IsCollectableBundle(" "));
		}

		[Fact]
		public void OnAFullDiskTheSchedulerFailsTheBundlesQueuedForTheSameTile_NoneIsLeftWaiting()
		{
			Inventory(new AssetBundleDownloadInfo("gametiles_alpha_atlas"), new AssetBundleDownloadInfo("gametiles_alpha_textures"));
			var atlas = new AssetBundleResource("gametiles_alpha_atlas", null, null);
			var textures = new AssetBundleResource("gametiles_alpha_textures", null, null);
			var scheduler = new FullDiskScheduler();
			scheduler.AddBundle(atlas);
			scheduler.AddBundle(textures);

			scheduler.Start();
			EngineLoop.Frames(() => !scheduler.IsActive);

			// The one it took fails for the full disk, and so does the other, which it took out of its queue with it.
			Assert.Equal(0, scheduler.Count);
			foreach (var bundle in new[] { atlas, textures })
			{
				Exception error = null;
				bundle.Outcome.Fail(e => error = e);
				Assert.Equal(BasePromise.PromiseState.Rejected, bundle.Outcome.State);
				Assert.IsAssignableFrom<IOException>(error);
			}
		}

		[Fact]
		public void ABundlesDownloadOrderMovesWithItsPriorityOrder_AndAPausedOneWaitsLast()
		{
			var tile = new AssetBundleDownloadInfo("gametiles_alpha_atlas");
			var collectable = new AssetBundleDownloadInfo("collectables_shared_atlas");
			collectable.DownloadPriorityBase = 5000;
			Assert.True(tile.CompareTo(collectable) < 0);

			collectable.PriorityOrder = PriorityOrderEnum.High;
			Assert.True(tile.CompareTo(collectable) > 0);
			collectable.ResetPriorityOrder();
			Assert.True(tile.CompareTo(collectable) < 0);

			tile.Pause(true);
			Assert.Equal(int.MaxValue, tile.Order);
			Assert.True(tile.CompareTo(collectable) > 0);
			tile.Pause(false);
			Assert.Equal((int)AssetBundleDownloadPriority.SERVER, tile.Order);
			// Anything that is no bundle orderer sorts after it.
			Assert.Equal(-1, tile.CompareTo(null));
			Assert.Equal(-1, tile.CompareTo("gametiles_alpha_atlas"));
		}
	}
}
