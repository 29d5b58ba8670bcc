/*
 * Form post that removes a favourite game. It adds the given game_configuration_id after the base
 * api_token, client and version fields.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class RemoveFavouriteGameHttpRequest: DefaultHttpRequest
  {
    #region Constants

    private const string GameConfigurationIdKey = "game_configuration_id";

    #endregion

    #region Constructor

    public RemoveFavouriteGameHttpRequest(string apiToken, string client, string version, string gameConfigurationId)
      : base(apiToken, client, version)
    {
      FormData.Add(GameConfigurationIdKey, gameConfigurationId);
    }

    #endregion
  }
}
