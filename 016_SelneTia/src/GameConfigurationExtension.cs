/*
 * Extension methods on game configurations that build a lowercase alias from the internal name,
 * compare two configurations by game id, and pick the highest coin denomination available at a
 * level.
 */
using System.Linq;
using System.Text.RegularExpressions;
using SelneTia.CyleBex.DataContracts;

public static class GameConfigurationExtension
{
    public static string GetAlias(this IGameConfiguration gameConfiguration)
    {
        if (string.IsNullOrEmpty(gameConfiguration.Variation))
        {
            return gameConfiguration.InternalName.ToLower();
        }

        // Example: InternalName "Lucky_Gold_v2" with Variation "v2" becomes "Lucky_Gold_", and
        // removing non-alphanumerics and lowercasing gives "luckygold".
        string alias = gameConfiguration.InternalName.Replace(gameConfiguration.Variation, string.Empty);
        return RemoveSpecialCharacters(alias).ToLower();
    }

    private static string RemoveSpecialCharacters(string value)
    {
        return Regex.Replace(value, "[^A-Za-z0-9]+", string.Empty);
    }

    public static bool Compare(this IGameConfiguration gameConfiguration, IGameConfiguration other)
    {
        return gameConfiguration.GameId == other.GameId;
    }

    public static ICoinDenomination GetHighestQualifyingBet(this IGameConfiguration gameConfiguration, int level)
    {
        // Picks the largest amount whose AvailableFrom to AvailableTo range includes the level,
        // both ends inclusive; when none qualifies it falls back to the largest amount overall,
        // and it gives null when the list is empty.
        return gameConfiguration.CoinDenominations
            .Where(bet => bet.AvailableFrom <= level && bet.AvailableTo >= level)
            .OrderByDescending(bet => bet.Amount)
            .FirstOrDefault() ?? gameConfiguration.CoinDenominations
            .OrderByDescending(bet => bet.Amount)
            .FirstOrDefault();
    }
}
