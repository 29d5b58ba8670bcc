/*
 * Form post for loading jackpots: the base api_token, client and version, any optional pairs, and
 * a game_id set through GameId.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  internal class LoadJackpotsHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string GameIdKey = "game_id";

    #endregion

    #region Constructor

    public LoadJackpotsHttpRequest(string apiToken, string client, string version, IDictionary<string, string> optional = null)
      : base(apiToken, client, version, optional)
    {
    }

    #endregion

    #region Properties

    public int GameId
    {
      // The constructor does not add game_id, so set GameId after construction.
      get { return FormData.Get<int>(GameIdKey); }
      set { FormData.Add(GameIdKey, value); }
    }

    #endregion
  }
}
