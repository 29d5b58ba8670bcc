/*
 * Startup payload gathered into one object: the player, the full settings, bonuses, levels,
 * loyalty tables, permissions, jackpot templates and wins, games configuration, tournaments,
 * assets, ads, subscriptions, tips, allocated items, drip packages and piggy bank. Unlike the
 * response contracts, it does not extend IErrorableData, so it has no error slot. Every member is
 * read-only.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts.Tournaments;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IInitData
    {
        IEnumerable<IBonus> Bonuses { get; }

        IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get; }

        IEnumerable<IAbTest> AbTesting { get; }

        string VipGroup { get; }

        IEnumerable<IPermission> Permissions { get; }

        IFacebookApiConfiguration FacebookApiSettings { get; }

        IEnumerable<ILoyaltyLevel> LoyaltyLevels { get; }

        IEnumerable<ILoyaltyBonus> LoyaltyBonusTable { get; }

        IPlayer User { get; }

        /// <summary>
        /// Templates and wins are separate lists; each win points back to its template through its
        /// TemplateId.
        /// </summary>
        IEnumerable<IJackpotTemplate> JackpotsTemplates { get; }

        IEnumerable<IJackpotWin> JackpotsWins { get; }

        IAccountStatus AccountStatus { get; }

        IEnumerable<ILevel> Levels { get; }

        /// <summary>
        /// This is the IConfiguration bundle that holds the endpoint URLs and the nested feature
        /// settings.
        /// </summary>
        IConfiguration Settings { get; }

        IEnumerable<INotification> Notifications { get; }

        ITutorialConfiguration Tutorial { get; }

        IEnumerable<ICommonAsset> CommonAssets { get; }

        IFeedbackFormConfig FeedbackForm { get; }

        IGamesConfiguration GamesConfiguration { get; }

        IZendeskMobileApi ZendeskMobileApi { get; }

        IAssetsConfiguration AssetsConfiguration { get; }

        IRewardMultiplierSettings RewardMultiplierSettings { get; }

        IGoogleServicesConfiguration GoogleServicesConfiguration { get; }

        ISeason Season { get; }

        ILightningRewardSet LightningRewardSet { get; }

        /// <summary>
        /// The meter and reward types here are the same ones the game update response carries.
        /// </summary>
        IProgressionMeter ProgressMeter { get; }

        IEnumerable<IProgressionMeterReward> ProgressMeterRewards { get; }

        ILobbyComponents LobbyComponents { get; }

        IEnumerable<ITournamentTemplate> TournamentTemplates { get; }

        IEnumerable<ITournamentWin> TournamentWins { get; }

        IDisplayAdSettings DisplayAdSettings { get; }

        IEnumerable<ISubscription> Subscriptions { get; }

        IEnumerable<ITip> Tips { get; }

        IEnumerable<IAllocatedItem> AllocatedItems { get; }

        IEnumerable<IDripPackage> DripPackages { get; }

        IPiggyBank PiggyBank { get; }
    }
}
