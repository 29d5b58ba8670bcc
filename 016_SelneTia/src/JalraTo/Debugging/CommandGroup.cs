/*
 * Collects the names of the groups that debug commands are filed under, with one string constant
 * for each group.
 */
namespace SelneTia.JalraTo.Debugging
{
    /// <summary>
    /// Each value is const, so it is copied into every caller at compile time, and changing a
    /// string means rebuilding those callers.
    /// </summary>
    public static class CommandGroup
    {
        public const string Recovery = "Recovery";
        public const string Crms = "Crms";
        public const string Errors = "Errors";
        public const string Notifications = "Notifications";
        /// <summary>
        /// Identifier and text can differ: TileDownload maps to a value with a space, as several
        /// others do, so code that matches on text must use the value and not the name.
        /// </summary>
        public const string TileDownload = "Tile Download";
        public const string GameAssets = "Game Assets";
        public const string Facebook = "Facebook";
        public const string StateMachine = "State Machine";
        public const string LevelUp = "Level Up";
        public const string Faye = "Faye";
        public const string Carousel = "Carousel";
        public const string Loyalty = "Loyalty";
        public const string NewRelic = "New Relic";
        public const string Payments = "Payments";
        public const string User = "User";
        public const string AssetBundles = "Asset Bundles";
        public const string Application = "Application";
        public const string Bonuses = "Bonuses";
        public const string Network = "Network";
        public const string Jackpots = "Jackpots";
        public const string Utility = "Utility";
        public const string Gdk = "Gdk";
        public const string Logging = "Logging";
        public const string Missions = "Missions";
        public const string NativeDialog = "Native Dialog";
        public const string Collectables = "Collectables";
        public const string Storage = "Storage";
        public const string IronSource = "IronSource";
    }
}
