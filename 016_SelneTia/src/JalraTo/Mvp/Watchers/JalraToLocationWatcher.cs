/*
 * Registers the app's named locations with the base watcher on wake, marking "Game" as a games
 * location and "Lobby" as a lobby location.
 */
using SelneTia.Framework.Mvp.Watchers;

namespace SelneTia.JalraTo.Mvp.Watchers
{
	public class JalraToLocationWatcher : RegisterLocationWatcher
	{
		public void Awake()
		{
			RegisterLocation("ApplicationPreloader");
			RegisterLocation("SocialLogin");
			RegisterLocation("LobbyPreloader");
			RegisterLocation("Lobby");
            RegisterLocation("HighLimitRoom");
			RegisterLocation("GamePreloader");
			RegisterLocation("Game");
            RegisterGamesLocation("Game");
			RegisterLobbyLocation("Lobby");
		}

        protected override bool IsLobbyLocation(string location)
        {
            // HighLimitRoom never counts as a lobby, even when the base check accepts it.
            return base.IsLobbyLocation(location) && location != "HighLimitRoom";
        }
	}
}
