/*
 * Parses a tournament-win collect reply. When there is no user key, the Player is read from the
 * root object itself.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    internal class TournamentWinCollectedData : ErrorableData, ITournamentWinCollectedData
    {
        private const string UserKey = "user";

        public IPlayer User { get; private set; }

        public override void Read(IJSonObject input)
        {
            // A null input returns before base.Read, leaving every property unset.
            if (input == null)
            {
                return;
            }

            base.Read(input);

            User = input.Contains(UserKey) ? Json.ToObject<Player>(input[UserKey]) : Json.ToObject<Player>(input);
        }
    }
}
