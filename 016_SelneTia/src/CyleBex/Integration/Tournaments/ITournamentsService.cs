/*
 * Combines periodic tournament updates, from TournamentUpdateRequest to ITournamentUpdate, with
 * the tournaments reader and a promise-based CollectWin.
 */
namespace SelneTia.CyleBex.Integration.Tournaments
{
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
    using SelneTia.CyleBex.DataContracts.Tournaments;
    using SelneTia.CyleBex.Domains.Tournaments;
    using SelneTia.CyleBex.Integration.Session;

    public interface ITournamentsService : IPeriodicUpdater<TournamentUpdateRequest, ITournamentUpdate>, ITournamentsReader
    {
        IPromise CollectWin(ITournamentWin win);
    }
}
