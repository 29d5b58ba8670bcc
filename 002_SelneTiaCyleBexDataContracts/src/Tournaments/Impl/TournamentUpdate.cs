/*
 * Parses a tournament update reply into the tournaments, the tournament wins and an optional user.
 * Unlike the other ErrorableData readers here, it runs the base read last, after the arrays and
 * user are converted.
 */
using System.Collections.Generic;
using System.Linq;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    internal class TournamentUpdate : ErrorableData, ITournamentUpdate
    {
        private const string TournamentsKey = "tournaments";
        private const string TournamentWinsKey = "tournament_wins";
        private const string UserKey = "user";

        public IEnumerable<ITournamentData> Tournaments { get; private set; }
        public IEnumerable<ITournamentWin> TournamentWins { get; private set; }
        public IPlayer User { get; private set; }

        public override void Read(IJSonObject input)
        {
            // Both arrays are converted without first checking that their keys exist.
            Tournaments = Json.ToArray<ITournamentData, TournamentData>(TournamentsKey, input);
            TournamentWins = Json.ToArray<ITournamentWin, TournamentWin>(TournamentWinsKey, input);
	        // The user key is optional, as in the user reads in
	        // the reward replies.
	        User = input.Contains(UserKey) ? Json.ToObject<Player>(input[UserKey]) : null;

			// Because base.Read comes last, an exception thrown by any conversion above means the
			// ErrorableData part is never read.
			base.Read(input);
        }
    }
}
