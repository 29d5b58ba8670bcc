/*
 * Turns one game's JSON object into a game configuration. Read takes game_id, internal_name and
 * display_name without a check; every other key is optional. Missing optional keys leave nullable
 * numbers, collections and strings null and flags false, with three exceptions: the spritesheet
 * name falls back to the internal name, the two template-id lists are always created even when
 * empty, and LinkType falls back to None. Nested entries such as features, jackpot templates and
 * assets are each parsed by Json.ToObject into their own reader type.
 */
namespace SelneTia.CyleBex.DataContracts.Impl {
	using System.Collections.Generic;
	using CodeTitans.JSon;

	internal class GameConfiguration : IGameConfiguration, IJSonReadable {
		private const string GameIdKey = "game_id";
		private const string InternalNameKey = "internal_name";
		private const string DisplayNameKey = "display_name";
		private const string LinesNumberKey = "lines_number";
		private const string BetMultiplierKey = "bet_multiplier";
		private const string SpritesheetNameKey = "spritesheet_name";
		private const string JackpotsTemplateIdsKey = "jackpots_template_ids";
		private const string DownloadOnDemandKey = "download_on_demand";
		private const string NumberOfLinesKey = "number_of_lines";
		private const string LinkTypeKey = "link_type";
		private const string ReelTypeKey = "reel_type";
		private const string CoinDenominationsKey = "coin_denominations";
		private const string CoinDenominationsInfoKey = "coin_denominations_info";
		private const string AssetsKey = "assets";
		private const string DisplayModeKey = "display_mode";
		private const string GameFeaturesKey = "game_features";
		private const string JackpotsTemplatesKey = "jackpots_templates";
		private const string DescriptionKey = "description";
		private const string LocalisedDescriptionKey = "localised_desc";
		private const string VariationKey = "variation";
		private const string ShowSizeWarningKey = "show_size_warning";
		private const string QuickPlayBalancePercentageKey = "quick_play_balance_percentage";
		private const string RequiredAssetsKey = "required_assets";
		private const string TournamentsTemplateIdKey = "tournaments_template_ids";
		private const string LocalisedDisplayNameKey = "localised_display_name";
		private const string ThemeKey = "theme";
		private const string FamilyNameKey = "family_name";
		/// <summary>
		/// Set only when coin_denominations or coin_denominations_info holds an array; otherwise
		/// CoinDenominations returns null.
		/// </summary>
		private IEnumerable<ICoinDenomination> _coinDenominations;

		public int GameId {
			get;
			private set;
		}

		public string InternalName {
			get;
			private set;
		}

		public string DisplayName {
			get;
			private set;
		}

		public IEnumerable<ICoinDenomination> CoinDenominations {
			get { return _coinDenominations; }
		}

		/// <summary>
		/// Null means the key was absent or held JSON null, which the checks in Read keep apart
		/// from a real 0; BetMultiplier and NumberOfLines work the same way.
		/// </summary>
		public int? LinesNumber {
			get;
			private set;
		}

		public int? BetMultiplier {
			get;
			private set;
		}

		public string SpritesheetName {
			get;
			private set;
		}

		public ICollection<int> JackpotTemplateIds {
			get;
			private set;
		}

		public ICollection<IGameJackpotTemplate> GameJackpotTemplates {
			get;
			private set;
		}

		public string ReelType {
			get;
			private set;
		}

		public bool DownloadOnDemand {
			get;
			private set;
		}

		public int? NumberOfLines {
			get;
			private set;
		}

		public string LinkTypeName {
			get;
			private set;
		}

		public LinkType LinkType {
			get;
			private set;
		}

		public ICommonAsset Asset {
			get;
			private set;
		}

		public GameDisplayMode DisplayMode {
			get;
			private set;
		}

		public ICollection<IGameFeature> GameFeatures {
			get;
			private set;
		}

		public string Description {
			get;
			private set;
		}

		public string LocalisedDescription {
			get;
			private set;
		}

		public string Variation {
			get;
			private set;
		}

		public bool ShowSizeWarning {
			get;
			private set;
		}

		public float QuickPlayBalancePercentage {
			get;
			private set;
		}

		public ICollection<ICommonAsset> RequiredAssets {
			get;
			private set;
		}

		public IEnumerable<int> TournamentsTemplateId {
			get;
			private set;
		}

		public string LocalisedDisplayName {
			get;
			private set;
		}

		public string Theme {
			get;
			private set;
		}

		public string FamilyName {
			get;
			private set;
		}

		/// <summary>
		/// Each key is read once and the results do not depend on one another, except
		/// SpritesheetName, which falls back to InternalName and so must stay after it.
		/// </summary>
		public void Read(IJSonObject input) {
			GameId = input[GameIdKey].Int32Value;
			InternalName = input[InternalNameKey].StringValue;
			DisplayName = input[DisplayNameKey].StringValue;

			if (input.Contains(LinesNumberKey) && !input[LinesNumberKey].IsNull) {
				LinesNumber = input[LinesNumberKey].Int32Value;
			}

			if (input.Contains(BetMultiplierKey) && !input[BetMultiplierKey].IsNull) {
				BetMultiplier = input[BetMultiplierKey].Int32Value;
			}

			// Falls back to InternalName when the key is missing or null: a game with
			// internal_name "fruit_party" and no spritesheet_name gets SpritesheetName
			// "fruit_party".
			if (input.Contains(SpritesheetNameKey) && !input[SpritesheetNameKey].IsNull) {
				SpritesheetName = input[SpritesheetNameKey].StringValue;
			} else {
				SpritesheetName = InternalName;
			}

			// The list is assigned even when the key is absent, so JackpotTemplateIds is an empty
			// collection rather than null.
			var jackpotIds = new List<int>();

			if (input.Contains(JackpotsTemplateIdsKey)) {
				foreach (var jackpot in input[JackpotsTemplateIdsKey].ArrayItems) {
					jackpotIds.Add(jackpot.Int32Value);
				}
			}

			JackpotTemplateIds = jackpotIds;

			if (input.Contains(DownloadOnDemandKey)) {
				DownloadOnDemand = input[DownloadOnDemandKey].BooleanValue;
			}

			if (input.Contains(NumberOfLinesKey) && !input[NumberOfLinesKey].IsNull) {
				NumberOfLines = input[NumberOfLinesKey].Int32Value;
			}

			// LinkTypeFactory.Create receives the JSON node itself, while LinkTypeName keeps its
			// raw string; without the key both are reset, to null and None.
			if (input.Contains(LinkTypeKey)) {
				LinkTypeName = input[LinkTypeKey].StringValue;
				LinkType = LinkTypeFactory.Create(input[LinkTypeKey]);
			} else {
				LinkTypeName = null;
				LinkType = DataContracts.LinkType.None;
			}

			if (input.Contains(ReelTypeKey)) {
				ReelType = input[ReelTypeKey].StringValue;
			}

			// coin_denominations takes precedence: if that key exists, coin_denominations_info is
			// never consulted, even when coin_denominations is not an array, and then neither
			// source is used and the field stays null. The two keys parse into different element
			// types, CoinDenomination and CoinDenominationInfo, behind the same interface.
			if (input.Contains(CoinDenominationsKey)) {
				if (input[CoinDenominationsKey].IsArray) {
					_coinDenominations = Json.ToArray<ICoinDenomination, CoinDenomination>(CoinDenominationsKey, input);
				}
			} else if (input.Contains(CoinDenominationsInfoKey) && input[CoinDenominationsInfoKey].IsArray) {
				_coinDenominations = Json.ToArray<ICoinDenomination, CoinDenominationInfo>(CoinDenominationsInfoKey, input);
			}

			if (input.Contains(AssetsKey)) {
				Asset = Json.ToObject<CommonAsset>(input[AssetsKey]);
			}

			// Without display_mode the property keeps the enum default; a present but unrecognised
			// value such as "square" maps to Unknown, and matching is case-sensitive.
			if (input.Contains(DisplayModeKey)) {
				switch (input[DisplayModeKey].StringValue) {
					case "portrait":
						DisplayMode = GameDisplayMode.Portrait;
						break;

					case "landscape":
						DisplayMode = GameDisplayMode.Landscape;
						break;

					case "landscape_smart_window":
						DisplayMode = GameDisplayMode.LandscapeSmartWindow;
						break;

					default:
						DisplayMode = GameDisplayMode.Unknown;
						break;
				}
			}

			// GameFeatures and GameJackpotTemplates below stay null when their keys are absent,
			// unlike the id lists, and their arrays are read without an IsArray check.
			if (input.Contains(GameFeaturesKey)) {
				var gameFeatures = new List<IGameFeature>();

				foreach (var gameFeature in input[GameFeaturesKey].ArrayItems) {
					gameFeatures.Add(Json.ToObject<GameFeature>(gameFeature));
				}

				GameFeatures = gameFeatures;
			}

			if (input.Contains(JackpotsTemplatesKey)) {
				var gameJackpotTemplates = new List<IGameJackpotTemplate>();

				foreach (var gameJackpotTemplate in input[JackpotsTemplatesKey].ArrayItems) {
					gameJackpotTemplates.Add(Json.ToObject<GameJackpotTemplate>(gameJackpotTemplate));
				}

				GameJackpotTemplates = gameJackpotTemplates;
			}

			if (input.Contains(DescriptionKey)) {
				Description = input[DescriptionKey].StringValue;
			}

			if (input.Contains(LocalisedDescriptionKey)) {
				LocalisedDescription = input[LocalisedDescriptionKey].StringValue;
			}

			if (input.Contains(VariationKey)) {
				Variation = input[VariationKey].StringValue;
			}

			// Short-circuit: a missing show_size_warning key gives false without indexing it.
			ShowSizeWarning = input.Contains(ShowSizeWarningKey) && input[ShowSizeWarningKey].BooleanValue;

			// Read as a float through SingleValue; stays 0 when absent.
			if (input.Contains(QuickPlayBalancePercentageKey)) {
				QuickPlayBalancePercentage = input[QuickPlayBalancePercentageKey].SingleValue;
			}

			// Only a present array fills RequiredAssets; a missing key or a non-array value leaves
			// it null.
			if (input.Contains(RequiredAssetsKey) && input[RequiredAssetsKey].IsArray) {
				var requiredAssetsToReturn = new List<ICommonAsset>();

				foreach (var asset in input[RequiredAssetsKey].ArrayItems) {
					requiredAssetsToReturn.Add(Json.ToObject<CommonAsset>(asset));
				}

				RequiredAssets = requiredAssetsToReturn;
			}

			// Like the jackpot ids, this list is always assigned, so TournamentsTemplateId is
			// empty rather than null when the key is absent.
			var tournamentsTemplateIds = new List<int>();

			if (input.Contains(TournamentsTemplateIdKey)) {
				foreach (var tournamentsTemplateId in input[TournamentsTemplateIdKey].ArrayItems) {
					tournamentsTemplateIds.Add(tournamentsTemplateId.Int32Value);
				}
			}

			TournamentsTemplateId = tournamentsTemplateIds;

			if (input.Contains(LocalisedDisplayNameKey) && !input[LocalisedDisplayNameKey].IsNull) {
				LocalisedDisplayName = input[LocalisedDisplayNameKey].StringValue;
			}

			if (input.Contains(ThemeKey)) {
				Theme = input[ThemeKey].StringValue;
			}

			if (input.Contains(FamilyNameKey)) {
				FamilyName = input[FamilyNameKey].StringValue;
			}
		}
	}
}
