/*
 * Builds the game lobby data from one JSON object: the favourite and history id lists, then,
 * category by category, each category's tiles plus a map from game id to full game configuration.
 * TileFactory decides what tile each entry becomes, and entries it turns into game tiles are
 * parsed a second time as GameConfiguration.
 */
namespace SelneTia.CyleBex.DataContracts.Impl {
	using System.Collections.Generic;
	using CodeTitans.JSon;

	internal class GamesConfiguration : IGamesConfiguration, IJSonReadable {
		public IDictionary<GameCategory, IEnumerable<ITileConfiguration>> GameCategories {
			get;
			private set;
		}

		public IDictionary<int, IGameConfiguration> Games {
			get;
			private set;
		}

		public IEnumerable<int> GamesHistory {
			get;
			private set;
		}

		public IEnumerable<int> FavouriteGames {
			get;
			private set;
		}

		public void Read(IJSonObject input) {
			var favouriteGamesIds = new List<int>();

			if (input.Contains("favourite_games")) {
				foreach (var favouriteGame in input["favourite_games"].ArrayItems) {
					favouriteGamesIds.Add(favouriteGame.Int32Value);
				}
			}

			FavouriteGames = favouriteGamesIds;

			var historyIds = new List<int>();

			if (input.Contains("game_history")) {
				foreach (var history in input["game_history"].ArrayItems) {
					historyIds.Add(history.Int32Value);
				}
			}

			GamesHistory = historyIds;

			Games = new Dictionary<int, IGameConfiguration>();
			GameCategories = new Dictionary<GameCategory, IEnumerable<ITileConfiguration>>();

			if (input.Contains("game_categories")) {
				foreach (var gameCategories in input["game_categories"].ArrayItems) {
					GameCategory category = GameCategoryFactory.FromString(gameCategories["name"].StringValue);

					// Unrecognised category names are logged, if a Warn handler is set, and
					// skipped along with all their entries.
					if (GameCategory.Unknown == category) {
						Logger.Warn?.Invoke(this, string.Format("Unknown game category {0}", gameCategories["name"].StringValue));
						continue;
					}

					var games = new List<ITileConfiguration>();

					foreach (var gameConfiguration in gameCategories["game_configurations"].ArrayItems) {
						ITileConfiguration tempTile = TileFactory.Create(gameConfiguration);

						if (tempTile != null) {
							games.Add(tempTile);

							var tempGame = tempTile as IGameTileConfiguration;

							// Games is keyed by GameId with indexer assignment, so a game listed
							// in two categories is stored once, as the last occurrence parsed.
							if (tempGame != null) {
								Games[tempGame.GameId] = Json.ToObject<GameConfiguration>(gameConfiguration);
							}
						}
					}

					// A repeated category name replaces the earlier category's tile list.
					GameCategories[category] = games;
				}
			}
		}
	}
}
