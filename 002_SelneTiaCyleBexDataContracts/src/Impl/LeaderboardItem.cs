/*
 * Reads a leaderboard entry's string id and unsigned level, each only when its key is present. A
 * missing level leaves zero on a fresh item.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LeaderboardItem : ILeaderboardItem
    {

        private const string IdKey = "id";
        private const string LevelKey = "level";

        public string Id { get; private set; }

        public uint Level { get; private set; }


        public void Read(IJSonObject input)
        {
            if (input.Contains(IdKey))
            {
                Id = input[IdKey].StringValue;
            }

            if (input.Contains(LevelKey))
            {
                Level = input[LevelKey].UInt32Value;
            }
        }
    }
}
