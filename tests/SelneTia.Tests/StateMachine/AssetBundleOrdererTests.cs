using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Linq;
using SelneTia.Cashman.Models.Missions;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.Tests.Domains;
using SelneTia.Tests.Rewards;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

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

		public AssetBundleOrdererTests()
		{
			Engine.Reset();
		}

		public void Dispose()
		{
			Engine.Reset();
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
		public void GameTilesAreQueuedInLobbyOrder_AtlasBeforeTexturesBeforeTheRest()
		{
			using (var server = new RewardServer())
			{
				ApplicationConfigurationStorage.Instance.SetCoreTechContext(server.Context);
				new GameObject("Models").AddComponent<MissionsLocator>();
				var inventory = Inventory(
					new AssetBundleDownloadInfo("gametiles_gamma"),
					new AssetBundleDownloadInfo("gametiles_alpha_textures"),
					new AssetBundleDownloadInfo("gametiles_alpha_atlas"),
					new AssetBundleDownloadInfo("collectables_shared_atlas"));
				inventory.SetPriorityOffset(500, new[] { "gametiles_alpha_atlas" });

				// No current mission: the lobby's order; a game with no bundle still takes its slot.
				var games = ServerData.Init("", new[] { "1, 'spritesheet_name': 'Alpha'", "2, 'spritesheet_name': 'beta'", "3, 'spritesheet_name': 'gamma'" }, DomainsData()).GamesConfiguration.Games;
				inventory.GameTilesOrderer.SetDownloadPriorityForTiles(new[] { games[1], games[2], games[3] });

				Assert.Equal(new[] { "gametiles_alpha_atlas", "gametiles_alpha_textures", "gametiles_gamma", "collectables_shared_atlas" }, DownloadOrder(inventory));
				// Slots 40 apart below the offset (-120, -80, -40); atlas -3, textures -2, else +1; -3 a name part.
				Assert.Equal(new[] { -42, -128, -129, 0 }, inventory.Items.Select(item => item.DownloadPriorityBase));
				// An earlier offset is cleared.
				Assert.Equal((int)AssetBundleDownloadPriority.SERVER - 129, inventory.GetItem("gametiles_alpha_atlas").GetDownloadPriority());
			}
		}

		[Fact]
		public void CollectablesAreQueuedSharedBoxesSeasonsSetsThenViews()
		{
			var inventory = Inventory(
				new AssetBundleDownloadInfo("collectables_views_data"),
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
				"collectables_views_data"
			}, DownloadOrder(inventory));
			// 5000, +24 for a season, +10 x set x album, item 1-3 / background 3-5 by atlas or texture;
			// an embedded bundle only by its suffix; other bundles untouched.
			Assert.Equal(new[] { 7000, 5088, 5087, 5025, 5009, 5002, 5001, 0 }, inventory.Items.Select(item => item.DownloadPriorityBase));
		}
	}
}
