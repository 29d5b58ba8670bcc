/*
 * Six strings for LoneStar: its URL, server host, account id, game id, game session id and
 * variation.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILoneStarData
    {
        string LoneStarUrl { get; }

        string ServerHost { get; }

        string PlatformAccountId { get; }

        string GameId { get; }

        string GameSessionId { get; }

        string Variation { get; }
    }
}
