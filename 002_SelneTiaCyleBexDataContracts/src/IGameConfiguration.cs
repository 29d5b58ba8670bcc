using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Per-game configuration: denominations, jackpots, assets and display data.
    /// </summary>
    public interface IGameConfiguration
    {
        int GameId { get; }

        string InternalName { get; }

        string DisplayName { get; }

        IEnumerable<ICoinDenomination> CoinDenominations { get; }
       
        /// <summary>
        /// Gets a number of paylines in the game, when this game uses traditional paylines mechanics
        /// </summary>
        /// <value>The lines number.</value>
        int? LinesNumber { get; }

        /// <summary> Gets games bet multiplier.</summary>
        /// <value>Multiplier of slot cycle's win.</value>
        int? BetMultiplier { get; }

        /// <summary>
        /// Sprite sheet used for the game's art.
        /// </summary>
        string SpritesheetName { get; }
        
        /// <summary>
        /// Ids of jackpot templates linked to this game.
        /// </summary>
        ICollection<int> JackpotTemplateIds { get; }

        ICollection<IGameJackpotTemplate> GameJackpotTemplates { get; }

        string ReelType { get; }

        /// <summary>
        /// When true the game is downloaded only when needed.
        /// </summary>
        bool DownloadOnDemand { get; }

        /// <summary>
        /// Second line-count field, separate from LinesNumber; both may be null.
        /// </summary>
        int? NumberOfLines { get; }

        /// <summary>
        /// LinkTypeName is the raw text behind LinkType.
        /// </summary>
        string LinkTypeName { get; }

        LinkType LinkType { get; }

        ICommonAsset Asset { get; }

        GameDisplayMode DisplayMode { get; }

        /// <summary>
        /// A feature description object
        /// </summary>
        ICollection<IGameFeature> GameFeatures { get; }

        /// <summary>
        /// Description of the game
        /// </summary>
        string Description { get; }

        string LocalisedDescription { get; }

        string Variation { get; }

        bool ShowSizeWarning { get; }

        /// <summary>
        /// User's balance at which quick play is triggered.
        /// </summary>
        float QuickPlayBalancePercentage { get; }

        /// <summary>
        /// Assets that must be present before the game runs.
        /// </summary>
        ICollection<ICommonAsset> RequiredAssets { get; }

        /// <summary>
        /// Tournament template ids the game takes part in.
        /// </summary>
        IEnumerable<int> TournamentsTemplateId { get; }

        string LocalisedDisplayName { get; }
        
        string Theme { get; }

        string FamilyName { get; }
    }
}
