/*
 * Wraps a game configuration and forwards every member to it unchanged except SpritesheetName.
 * That name is resolved once, in the constructor, through SpriteSheetUtility, so with the debug
 * console enabled a sheet with no matching asset bundle reads as the fallback name. The value is
 * stored, so later changes to the bundle inventory or the debug flag do not alter it for an
 * existing decorator. The other members still read the wrapped object on each access.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.CyleBex.DataContracts;


namespace SelneTia.JalraTo.Data.Game
{
    public class GameConfigurationDecorator : IGameConfiguration
    {
        /// <summary>
        /// Target of all forwarding members; reads reflect its current state.
        /// </summary>
        private readonly IGameConfiguration _gameConfiguration;
        private readonly string _spritesheetName;

        public GameConfigurationDecorator(IGameConfiguration gameConfiguration)
        {
            _gameConfiguration = gameConfiguration;
            // Both branches of the utility read the configuration, so a null argument throws here
            // rather than later.
            _spritesheetName = SpriteSheetUtility.GetSpritesheetNameOrFallback(gameConfiguration);
        }

        /// <summary>
        /// Returns the resolved name, which may differ from the wrapped configuration's own
        /// SpritesheetName.
        /// </summary>
        public string SpritesheetName => _spritesheetName;
        public int GameId => _gameConfiguration.GameId;
        public string InternalName => _gameConfiguration.InternalName;
        public string DisplayName => _gameConfiguration.DisplayName;
        public IEnumerable<ICoinDenomination> CoinDenominations => _gameConfiguration.CoinDenominations;
        public int? LinesNumber => _gameConfiguration.LinesNumber;
        public int? BetMultiplier => _gameConfiguration.BetMultiplier;
        public ICollection<int> JackpotTemplateIds => _gameConfiguration.JackpotTemplateIds;
        public ICollection<IGameJackpotTemplate> GameJackpotTemplates => _gameConfiguration.GameJackpotTemplates;
        public string ReelType => _gameConfiguration.ReelType;
        public bool DownloadOnDemand => _gameConfiguration.DownloadOnDemand;
        public int? NumberOfLines => _gameConfiguration.NumberOfLines;
        public string LinkTypeName => _gameConfiguration.LinkTypeName;
        public LinkType LinkType => _gameConfiguration.LinkType;
        public ICommonAsset Asset => _gameConfiguration.Asset;
        public GameDisplayMode DisplayMode => _gameConfiguration.DisplayMode;
        public ICollection<IGameFeature> GameFeatures => _gameConfiguration.GameFeatures;
        public string Description => _gameConfiguration.Description;
        public string LocalisedDescription => _gameConfiguration.LocalisedDescription;
        public string Variation => _gameConfiguration.Variation;
        public bool ShowSizeWarning => _gameConfiguration.ShowSizeWarning;
        public float QuickPlayBalancePercentage => _gameConfiguration.QuickPlayBalancePercentage;
        public ICollection<ICommonAsset> RequiredAssets => _gameConfiguration.RequiredAssets;
        public IEnumerable<int> TournamentsTemplateId => _gameConfiguration.TournamentsTemplateId;
        public string LocalisedDisplayName => _gameConfiguration.LocalisedDisplayName;
        public string Theme => _gameConfiguration.Theme;
        public string FamilyName => _gameConfiguration.FamilyName;
    }
}
