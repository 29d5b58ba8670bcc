using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using AssetUtility = SelneTia.Framework.Mvp.Models.Assets.AssetUtility;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.SerializedObject;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using CashmanGameModel = SelneTia.JalraTo.Mvp.Models.Game.CashmanGameModel;
using SelneTia.JalraTo.Mvp.Models.User;
using SelneTia.JalraTo.View.GameShowCase;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Lobby
{
	/// <summary>
	/// The lobby carousel as the scene joins it: the games configuration the server sends, routed to the
	/// game model; the lobby showcase presenter and view on it; tiles loaded by the view's tile factories
	/// and put in the placeholder's showcase slots. Only the asset bundles are played by the test.
	/// </summary>
	[Collection("Engine")]
	public class CarouselTests : IDisposable
	{
		private class Locator : ApplicationModelLocator
		{
			public readonly CashmanGameModel Games = new CashmanGameModel();
			public IAssetModel Assets;

			protected override void CreateModels()
			{
				AddModel(Games);
				AddModel(new CashmanUserModel());
				AddModel(Assets);
			}
		}

		/// <summary>
		/// The tile bundles: a list load answers the prefabs of those names, at once; a name listed in Missing fails.
		/// </summary>
		public class Bundles : DispatchProxy
		{
			public readonly List<GameObject> Prefabs = new List<GameObject>();
			public readonly List<string> Missing = new List<string>();

			protected override object Invoke(MethodInfo targetMethod, object[] args)
			{
				var urls = args.Length > 0 ? args[0] as IEnumerable<string> : null;
				if (targetMethod.Name != "LoadAsset" || urls == null)
				{
					return null;
				}
				var promise = new Promise<List<UnityEngine.Object>>();
				var names = urls.Select(url => url.Substring(url.IndexOf('/') + 1)).ToList();
				if (names.Any(Missing.Contains))
				{
					promise.ReportFail(new Exception("no bundle"));
				}
				else
				{
					promise.Dispatch(names.Select(name => (UnityEngine.Object)Prefabs.Find(prefab => prefab.name == name)).ToList());
				}
				return promise;
			}
		}

		private const string Lobby = "{'user': {'xp': 0, 'level': 5, 'balance': 10}, 'game_categories': [{'name': 'lobby', 'game_configurations': [{0}]}, {'name': 'high_roller', 'game_configurations': [{1}]}]}";

		private readonly string _root = Path.Combine(Path.GetTempPath(), "carousel-" + Guid.NewGuid().ToString("N"));
		private readonly Locator _locator;
		private readonly Bundles _bundles;
		private readonly CashManShowCaseBehaviour _lobbyShowCase;
		private readonly GameShowCaseLobbyPresenter _presenter;

		public CarouselTests()
		{
			Engine.Reset();
			ProcessStatics.Forget();
			Directory.CreateDirectory(_root);
			var helper = new GameObject("UnityHelper").AddComponent<UnityHelper>();
			var context = new CoreTechContext();
			context.Init("Cashman", "1.0.0", EnvironmentType.Staging, _root, helper, helper);

			var assets = DispatchProxy.Create<IAssetModel, Bundles>();
			_bundles = (Bundles)(object)assets;
			_locator = new GameObject("ApplicationModelLocator").AddComponent<Locator>();
			_locator.Assets = assets;
			_locator.SetCoreTechContext(context);

			new GameObject("Camera3D").tag = AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Camera3D);
			var lobby = new GameObject("CarouselLobby", typeof(RectTransform));
			_lobbyShowCase = lobby.AddComponent<CashManShowCaseBehaviour>();
			var placeHolder = new GameObject("Carousel").AddComponent<CarouselPlaceHolder>();
			placeHolder.CarouselLobbyTransform = (RectTransform)lobby.transform;

			var showCase = new GameObject("LobbyShowCase");
			_presenter = showCase.AddComponent<GameShowCaseLobbyPresenter>();
			showCase.AddComponent<GameShowCaseLobbyView>();
		}

		public void Dispose()
		{
			// The router's subscriptions are static: the models leave them as the locator goes.
			UnityEngine.Object.DestroyImmediate(_locator.gameObject);
			Engine.Reset();
			ProcessStatics.Forget();
			Directory.Delete(_root, true);
		}

		private static string Game(int id, string name, string size, string status)
		{
			return "{'config_type': 'game', 'tile_size': '" + size + "', 'id': " + (100 + id) + ", 'game_id': " + id + ", 'internal_name': '" + name +
				"', 'display_name': '" + name + "', 'xp_multiplier': 1, 'big_win_multiplier': 10, 'sider': 'left', 'status': '" + status +
				"', 'display_mode': 'landscape', 'coin_denominations': [[100, 1, 0, true]]}";
		}

		private void Serve(string lobbyGames, string highRollerGames)
		{
			foreach (var name in new[] { "tile_wolf_1x2", "tile_gold_1x1", "tile_reels_2x2", "tile_vault_1x2", "tile_bars_1x2" })
			{
				var prefab = Engine.CreateAsset(name);
				prefab.AddComponent<RectTransform>();
				prefab.AddComponent<CashManCarouselGameTileView>();
				_bundles.Prefabs.Add(prefab);
			}
			ParseException ex;
			var json = Lobby.Replace("{0}", lobbyGames).Replace("{1}", highRollerGames).Replace('\'', '"');
			var update = Factory<IGameUpdate>.Deserialize(json, out ex);
			Assert.Null(ex);
			// As Atlas routes the games configuration of a game update.
			_locator.GetCoreTechContext().Router.Publish(update.GamesConfiguration);
			_locator.GetCoreTechContext().Router.Publish(update.User);
		}

		private string[] Carousel()
		{
			return _lobbyShowCase.ModelData.Slots.Select(slot => ((IGameTile)slot.Items.Single().Configuration).Game.InternalName).ToArray();
		}

		[Fact]
		public void LobbyCarouselTakesTheLobbyCategoryTilesInTheServersOrder()
		{
			Serve(Game(3, "wolf", "tall", "enabled") + "," + Game(1, "gold", "small", "level_locked") + "," + Game(7, "reels", "huge", "secret") + "," +
				Game(2, "vault", "tall", "locked") + "," + Game(5, "bars", "tall", "coming_soon"),
				Game(9, "vault", "tall", "enabled"));

			_locator.Games.ChangeCurrentCategory(GameCategory.Default);

			// Locked games are left out; every other tile keeps the category's order, each on its own slot.
			Assert.Equal(new[] { "wolf", "gold", "reels", "bars" }, Carousel());
			Assert.All(_lobbyShowCase.ModelData.Slots, slot => Assert.Equal(_lobbyShowCase.transform, slot.transform.parent));
		}

		[Fact]
		public void OtherCategoryOrMissingTileBundleLeavesItsTilesOut()
		{
			Serve(Game(3, "wolf", "tall", "enabled") + "," + Game(1, "gold", "small", "enabled") + "," + Game(7, "reels", "huge", "enabled"),
				Game(9, "bars", "tall", "enabled"));

			// The high roller room is not the lobby showcase's category.
			_locator.Games.ChangeCurrentCategory(GameCategory.HighRollerRoom);
			Assert.Empty(Carousel());

			// A tile whose bundle fails is dropped; the others still come in order, once all have answered.
			_bundles.Missing.Add("tile_gold_1x1");
			_locator.Games.ChangeCurrentCategory(GameCategory.Default);
			Assert.Equal(new[] { "wolf", "reels" }, Carousel());
		}

		/// <summary>
		/// The tile's badges: a locked game opens at its unlock level (the player is at level 5), a disabled one
		/// never; a secret (limited) release is the new one.
		/// </summary>
		[Theory]
		[InlineData("enabled", 0, true, false, false)]
		[InlineData("locked", 5, true, false, false)]
		[InlineData("locked", 6, false, true, false)]
		[InlineData("disabled", 0, false, true, false)]
		[InlineData("secret", 0, false, false, true)]
		public void GameStatusAndPlayersLevelDecideEnabledLockedAndNew(string status, int unlockLevel, bool enabled, bool locked, bool isNew)
		{
			Serve(Game(3, "wolf", "tall", status).Replace("'status'", "'unlock_level': " + unlockLevel + ", 'status'"), "");

			var game = _locator.Games.Games.Single();
			Assert.Equal(new[] { enabled, locked, isNew }, new[] { _presenter.IsGameEnabled(game), _presenter.IsGameLocked(game), _presenter.IsGameNew(game) });
		}
	}
}
