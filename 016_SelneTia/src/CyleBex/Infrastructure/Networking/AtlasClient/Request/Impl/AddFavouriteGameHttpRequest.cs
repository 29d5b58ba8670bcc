
/*
 * Default request that adds the game configuration ID as a form field, alongside the token, client
 * and version the base constructor takes.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
	public class AddFavouriteGameHttpRequest : DefaultHttpRequest
	{
		private const string GameConfigurationIdKey = "game_configuration_id";

		public AddFavouriteGameHttpRequest(string apiToken, string client, string version, string gameConfigurationId)
			: base(apiToken, client, version)
		{
			FormData.Add(GameConfigurationIdKey, gameConfigurationId);
		}
	}
}
