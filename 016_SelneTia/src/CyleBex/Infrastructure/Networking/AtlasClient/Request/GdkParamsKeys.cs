/*
 * String constants naming GDK request parameters. Because they are const, each value is copied
 * into the code that uses it at compile time, so a changed key takes effect only where that code
 * is rebuilt. The values are snake_case wire names, some nested group names such as the place-bet
 * and settle-bet parameter keys, and some single fields such as win or token.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    internal class GdkParamsKeys
    {
        public const string GdkParamsKey = "gdk_params";
        public const string UserIdKey = "user_id";
        public const string GameIdKey = "game_id";
        public const string PlatformAccountIdKey = "platform_account_id";
        public const string WagerKey = "wager";
        public const string TokenKey = "token";
        public const string GdkSessionIdKey = "gdk_session_id";
        public const string GameSignatureKey = "game_signature";
        public const string WinKey = "win";
        public const string WagerPerLevelKey = "wager_per_level";
        public const string MissionResultsKey = "mission_results";
        public const string FeatureNameKey = "feature_name";
        public const string FeatureWinChangedCountKey = "feature_win_changed_count";
        public const string TierPositionKey = "tier_position";
        public const string SettleBetParamsKey = "settle_bet_gdk_params";
        public const string PlaceBetParamsKey = "place_bet_gdk_params";
        public const string FeatureAccumulatedWinKey = "accumulated_win";
        public const string JackpotWinBonusWinKey = "bonus_win";
        public const string JackpotWinWinMultiplierKey = "win_multiplier";
    }
}
