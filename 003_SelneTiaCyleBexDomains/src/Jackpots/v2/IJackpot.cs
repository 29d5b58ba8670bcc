/*
 * A jackpot that enumerates as its tiers. It exposes its template and status, looks tiers up by
 * position, and assigns or unassigns games by id.
 */
namespace SelneTia.CyleBex.Domains.Jackpots.v2
{
    using System.Collections.Generic;
    using DataContracts;

    public interface IJackpot : IEnumerable<ITier>
    {
        IJackpotTemplate Template { get; }
        IJackpotStatus Status { get; }
        ITier GetTier(int position);
        void AssignGame(int id, IGameJackpotTemplate template);
        void UnassignGame(int id);
        bool IsLinked { get; }
        bool HasGames { get; }
    }
}
