/*
 * Holds the player taken from the required "user" node of an install response.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class InstallData : IInstallData, IJSonReadable
    {
        public IPlayer User { get; private set; }

        private const string UserKey = "user";

        public void Read(IJSonObject input)
        {
            var player = new Player();
            player.Read(input[UserKey]);
            User = player;
        }
    }
}
