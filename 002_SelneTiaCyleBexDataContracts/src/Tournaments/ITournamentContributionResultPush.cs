using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// Pushed after a play round with the contribution it added and the updated groups.
    /// </summary>
    public interface ITournamentContributionResultPush
    {
        /// <summary>
        /// The currently logged in user's Id.
        /// </summary>
        string PlatformAccountId { get; }

        /// <summary>
        /// The animation idents identifying what animation the wins come from.
        /// </summary>
        IEnumerable<int> TemplateIds { get; }

        /// <summary>
        /// The DateTime in UTC showing when the original play round of the contribution data started.
        /// </summary>
        DateTime RoundStartTime { get; }

        /// <summary>
        /// The amount staked for the given play round.
        /// </summary>
        long BetAmount { get; }

        /// <summary>
        /// The amount of coins that the player won and will contribute to the player's tournament points.
        /// </summary>
        long Contribution { get; }

        /// <summary>
        /// The list of updated tournaments the user is part of.
        /// </summary>
        IEnumerable<IGroup> Tournaments { get; }
    }
}
