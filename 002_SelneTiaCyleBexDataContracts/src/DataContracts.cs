/*
 * Declares the enums and read-only interfaces that describe accounts, age checks, allocated items,
 * awards, badges, bets, bonuses, CRM messages, A/B tests and game listings. Every interface member
 * here is a getter, so code holding these types can read values but cannot change them through the
 * interface. Most enums start with Unknown, UnknownBonus or None, which takes the value 0 and is
 * therefore what an unset field of that type holds. Result interfaces such as IBetPlacedData and
 * IBonusesStatus extend IErrorableData. IBetSettledData extends IAfterSpinUpdateData, so a settled
 * bet carries the spin update's user, jackpot and season data plus a global vault.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using CodeTitans.JSon;
namespace SelneTia.CyleBex.DataContracts {
    /// <summary>
    /// Members are numbered by position, from Unknown as 0 up to LightningMultiplier as 4.
    /// Inserting or reordering members changes the numbers of every member after it, and this holds
    /// for each enum here that has no explicit values.
    /// </summary>
    public enum AllocatedItemType {
        Unknown, 
        GameUnlock,
        XpMultiplier,
        Label, 
        LightningMultiplier
    }
    /// <summary>
    /// Unknown is 0, so an unset instruction is neither All nor UserChoice.
    /// </summary>
    public enum AwardInstruction {
        Unknown, 
        All,
        UserChoice
    }
    /// <summary>
    /// IAward.Type is of this enum. Unknown (0) is the unset type, and CollectablesBox, declared
    /// last, is 11.
    /// </summary>
    public enum AwardType {
        Unknown, 
        Coins,
        Lightning,
        AllocatedItem,
        Badge,
        ExtraLightningBonus, 
        Vault,
        Tokens,
        Random,
        Subscription,
        DripPackage,
        CollectablesBox
    }
    /// <summary>
    /// This is the type of IAccountStatus.Reason; Unknown (0) is its value when unset.
    /// </summary>
    public enum BlockReason {
        Unknown, 
        AgeVerificationFailed,
        UserRequest
    }
    /// <summary>
    /// The 0 member here is named UnknownBonus rather than Unknown; IBonus.Type is of this enum.
    /// </summary>
    public enum BonusType {
        UnknownBonus, 
        CashbackBonus,
        SpinWheelBonus,
        DailyReturnBonus,
        TimeBonus,
        FriendsBonus,
        FacebookConnectBonus,
        FriendsReferralBonus, 
        LevelUpBonus,
        InstantRewardBonus,
        TurboRewardBonus,
        DailyRewardBonus,
        ManualOtherBonus, 
        ManualVipWeeklyBonus,
        ManualVipDiscretionaryBonus,
        LightningBonus,
        LightningHeadStartBonus, 
        MiniBonus,
        ClubParticipationBonus
    }
    /// <summary>
    /// PRODUCT keeps its upper-case spelling. Enum.Parse without ignoreCase matches case, so text
    /// being parsed must use that exact form.
    /// </summary>
    public enum CatalogType {
        Unknown, 
        Crm,
        Displayad, 
        External, 
        General, 
        PiggyBank, 
        Promo, 
        Test, 
        Upsale, 
        Vip,
        Subscription,
        DripPackage,
        PRODUCT,
        Cashman
    }
    public enum CrmDeliveryType {
        Unknown, 
        ImagePopup, 
        ImagePromotionCode, 
        InLobbyImageSpecialOfferBanner, 
        RemoveBanner, 
        DisplayInterstitialAd, 
        ImageTile, 
        RemoveTile,
        IframePopup
    }
    public enum CrmEndLocationType {
        Unknown, 
        LobbyEndLocation, 
        GameEndLocation,
        GameCategoryEndLocation 
    }
    public enum CrmTargetType {
        Unknown, 
        BlankCrmTarget, 
        CatalogCrmTarget, 
        CoinsCrmTarget,
        GameCrmTarget, 
        ProductCrmTarget, 
        UrlCrmTarget, 
        AllocatedItemCrmTarget, 
        RateUsCrmTarget, 
        PushNotificationsCrmTarget, 
        FacebookConnectCrmTarget, 
        ProvidedEmailCrmTarget, 
        GameCategoryCrmTarget, 
        UserProvidedDetailCrmTarget, 
        LoyaltyPointsCrmTarget,
        ShopCrmTarget,
        LightningPointsCrmTarget,
        BadgeCrmTarget,
        AppSettingsCrmTarget,
        DisplayAdCrmTarget,
        CollectablesBoxCrmTarget
    }
    /// <summary>
    /// The 0 member is None rather than Unknown, so an unset element reads as None.
    /// </summary>
    public enum CrmUiElementType {
        None,
        PlayerProfile,
        Missions,
        LightningRewards,
        Settings,
        LiveOps,
        CollectablesAlbum,
        CollectablesSeason,
        CollectablesBoxInventory,
        StarscapesAlbum,
        StarscapesMinigame,
        UserHub,
        LeaguesLeaderboard,
        LeaguesHelp,
        LeaguesTiers
    }
    public enum CrmUserDetailType {
        Unknown, 
        Email, 
        Phone, 
        Name, 
        PostalAddress
    }
    /// <summary>
    /// None (0) is what IAllocatedItem.ExpirationType holds when unset. Never (2) is a separate
    /// member and is not the default.
    /// </summary>
    public enum ExpirationType {
        None, 
        WithinPeriod, 
        Never
    }
    public enum GameCabinet {
        Unknown, 
        Viridian, 
        Helix,
        Verve,
        DoubleArc
    }
    public enum GameCategory {
        Unknown, 
        Default, 
        HighRollerRoom, 
        Jackpots, 
        Featured,
        // The lobby's names for the categories the server sends as "lobby" and "high_roller".
        Lobby = Default,
        /// <summary>
        /// Aliases share numeric values: Lobby equals Default (1), and the three high-roller names
        /// equal HighRollerRoom (2). A switch therefore cannot list an alias and its target as
        /// separate cases, and Enum.ToString may print any of the names that share a value.
        /// </summary>
        HighRoller = HighRollerRoom,
        HighLimit = HighRollerRoom,
        HighLimitRoom = HighRollerRoom
    }
    public enum GameDisplayMode {
        Unknown, 
        Landscape,
        Portrait,
        // A landscape game shown in the lobby's smart window (the GDK canvas asks for it).
        LandscapeSmartWindow,
        // A 3D game, loaded through its own loader (no display_mode value maps to it yet).
        ThreeD,
        // A game played in a web frame, with its own preloader state (no display_mode value maps to it yet).
        Iframe
    }
    /// <summary>
    /// Unknown (0) is the unset value, while None (1) is a member of its own. "No footer" and
    /// "never set" are therefore different numbers.
    /// </summary>
    public enum GameFooter {
        Unknown, 
        None, 
        HighRoller, 
        NewGame, 
        EarlyAccess, 
        SneakPreview, 
        VipExclusive, 
        ComingSoon, 
        Tournament, 
        Featured, 
        MostPopular,
        MissionGame,
        SocialMachine,
        TimeLimited,
        Hot,
        Cold
    }
    /// <summary>
    /// A numeric cast to GameSubstatus does not line up by meaning. ComingSoon is 3 in both enums,
    /// but Secret is 6 here and 1 in GameSubstatus, and GameSubstatus has no member 6.
    /// </summary>
    public enum GameStatus {
        Unknown, 
        Enabled, 
        Disabled, 
        ComingSoon, 
        Locked, 
        LevelLocked, 
        Secret
    }
    public enum GameSubstatus {
        Unknown, 
        Secret,
        EarlyAccess, 
        ComingSoon
    }
    /// <summary>
    /// As in GameFooter, None is 1 and differs from the unset Unknown (0).
    /// </summary>
    public enum GameTopper {
        Unknown, 
        None, 
        HighRoller, 
        NewGame,
        Normal, 
        SneakPreview, 
        FeaturedGame,
        VipExclusive,
        MapProgression,
        MightyCash,
        FastCash,
        CashmanCraze,
        CashmanFever,
        MightyCashDoubleUp,
        JackpotWishes,
        LightningCash,
        LibertyLink
    }
    /// <summary>
    /// Parameters uses the non-generic parameter interface, so parameters with different value
    /// types can sit in one list.
    /// </summary>
    public interface IAbTest {
        string ExperimentName {
            get;
        }
        string Value {
            get;
        }
        IList<IAbTestParameter> Parameters {
            get;
        }
    }
    /// <summary>
    /// This is the non-generic face of a parameter. ValueType and IsTypeOf let a caller check the
    /// value's type before casting to IAbTestParameter&lt;T&gt; to read Value.
    /// </summary>
    public interface IAbTestParameter {
        string Name {
            get;
        }
        Type ValueType();
        bool IsTypeOf(Type type);
    }
    public interface IAbTestParameter<T> : IAbTestParameter {
        T Value {
            get;
        }
    }
    public interface IAccountStatus {
        bool Blocked {
            get;
        }
        string DisplayText {
            get;
        }
        BlockReason Reason {
            get;
        }
        /// <summary>
        /// This is non-nullable, unlike IAgeValidationData.UnblockBy, so a DateTime is present here
        /// even when Blocked is false.
        /// </summary>
        DateTime UnblockBy {
            get;
        }
    }
    public interface IAfterSpinUpdateData : IErrorableData {
        IPlayer User {
            get;
        }
        IEnumerable<IJackpotWin> JackpotWins {
            get;
        }
        IEnumerable<IJackpotStatus> JackpotStatuses {
            get;
        }
        ISeason Season {
            get;
        }
    }
    public interface IAgeValidation {
        bool PerformAgeValidation {
            get;
        }
        int MinimumAge {
            get;
        }
        int AllowedRetries {
            get;
        }
        string ValidateAgeUrl {
            get;
        }
    }
    public interface IAgeValidationData : IErrorableData {
        string Status {
            get;
        }
        DateTime? UnblockBy {
            get;
        }
    }
    public interface IAllocatedItem {
        string Id {
            get;
        }
        AllocatedItemType ItemType {
            get;
        }
        string Description {
            get;
        }
        int GameId {
            get;
        }
        /// <summary>
        /// Both a single GameId and a GameIds collection are exposed; this interface does not fix
        /// which of them an item fills.
        /// </summary>
        ICollection<int> GameIds {
            get;
        }
        string AssetId {
            get;
        }
        /// <summary>
        /// Active, the two second counts, Value and ExpirationTime are nullable, so consumers must
        /// handle a missing value rather than read 0 or false.
        /// </summary>
        bool? Active {
            get;
        }
        long? SecondsToExpire {
            get;
        }
        long? OriginalExpirationInSeconds {
            get;
        }
        ExpirationType ExpirationType {
            get;
        }
        double? Value {
            get;
        }
        DateTime? ExpirationTime {
            get;
        }
    }
    public interface IAppsflyerConfiguration {
        string DeveloperKey {
            get;
        }
        string AppId {
            get;
        }
        bool EventReportingEnabled {
            get;
        }
    }
    public interface IAssetsConfiguration {
        string AssetBundleRoot {
            get;
        }
        string OverrideAssetBundle {
            get;
        }
    }
    public interface IAward {
        AwardType Type {
            get;
        }
    }
    /// <summary>
    /// The out modifier makes T covariant, which AwardData allows because it is only returned. An
    /// IAward&lt;T&gt; of a derived type can then be used where one of its base type is expected.
    /// </summary>
    public interface IAward<out T> : IAward {
        T AwardData {
            get;
        }
    }
    public interface IBadge {
        int Id {
            get;
        }
        string Name {
            get;
        }
        string Description {
            get;
        }
        string ImageURL {
            get;
        }
        string AssetId {
            get;
        }
    }
    public interface IBadges {
        int? ProfileBadgeId {
            get;
        }
        ICollection<IBadge> AccountBadges {
            get;
        }
        IDictionary<string, ICollection<int>> SeasonBadges {
            get;
        }
    }
    public interface IBetPlacedData : IErrorableData {
        IPlayer User {
            get;
        }
    }
    /// <summary>
    /// Gets User, JackpotWins, JackpotStatuses and Season from IAfterSpinUpdateData and adds
    /// GlobalVault. IErrorableData also reaches it through IAfterSpinUpdateData.
    /// </summary>
    public interface IBetSettledData : IAfterSpinUpdateData, IErrorableData {
        IGlobalVault GlobalVault {
            get;
        }
    }
    public interface IBetWarningPopup {
        bool Enabled {
            get;
        }
        float BalancePercent {
            get;
        }
        int LifeTimeShowCount {
            get;
        }
        int Cooldown {
            get;
        }
        long MaxXpValue {
            get;
        }
    }
    public interface IBetsPerLine {
        IEnumerable<int> Bets {
            get;
        }
        /// <summary>
        /// The member is named id in lower case, unlike the Id members elsewhere, so
        /// implementations and callers must use that exact spelling.
        /// </summary>
        int id {
            get;
        }
    }
    public interface IBonus {
        int Id {
            get;
        }
        string TypeString {
            get;
        }
        BonusType Type {
            get;
        }
        long Amount {
            get;
        }
        string DisplayName {
            get;
        }
        IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers {
            get;
        }
        IEnumerable<ILeaguesMultiplier> LeaguesMultipliers {
            get;
        }
        bool IsCollected {
            get;
        }
        string NotificationText {
            get;
        }
        string LocalisedNotificationText {
            get;
        }
        string NotificationProfile {
            get;
        }
        string NotificationTitle {
            get;
        }
        string LocalisedNotificationTitle {
            get;
        }
        string NotificationRef {
            get;
        }
        string BannerText {
            get;
        }
    }
    public interface IBonusConfiguration {
        bool LevelUpCollectEnabled {
            get;
        }
        int? LevelUpToastThreshold {
            get;
        }
    }
    public interface IBonusTier {
        long Start {
            get;
        }
        /// <summary>
        /// Only Start is non-nullable among the tier's amounts, so End, Total and PerUnit may each
        /// be missing.
        /// </summary>
        long? End {
            get;
        }
        long? Total {
            get;
        }
        long? PerUnit {
            get;
        }
        bool Current {
            get;
        }
        int Number {
            get;
        }
    }
    public interface IBonusUpdateNotification {
        IBonusesStatus BonusesStatus {
            get;
        }
        ICollection<IVaultInstance> VaultInstances {
            get;
        }
        IRewardBonusWinInfo WinInfo {
            get;
        }
    }
    public interface IBonusesCollectedData : IErrorableData {
        IPlayer User {
            get;
        }
        IEnumerable<IBonus> Bonuses {
            get;
        }
    }
    public interface IBonusesStatus : IErrorableData {
        IEnumerable<IBonus> Bonuses {
            get;
        }
    }
}
