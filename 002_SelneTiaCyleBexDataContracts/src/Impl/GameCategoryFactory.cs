/*
 * Maps a category name to GameCategory, lower-casing it first so "Jackpots" and "jackpots" match
 * alike; "lobby" and "default" both give Default, and any other name gives Unknown. The argument
 * must be non-null.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal static class GameCategoryFactory
    {
        public static GameCategory FromString(string categoryType)
        {
            switch (categoryType.ToLower())
            {
                case "high_roller":
                    return GameCategory.HighRollerRoom;
                case "jackpots":
                    return GameCategory.Jackpots;
                case "featured":
                    return GameCategory.Featured;
                case "lobby":
                case "default":
                    return GameCategory.Default;
                default:
                    return GameCategory.Unknown;
            }
        }
    }
}
