/*
 * Form post for a leaderboard load. It adds the whole ids collection under one ids[] key after the
 * base fields.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class LoadLeaderboardHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string IdsKey = "ids[]";

    #endregion

    #region Constructor

    public LoadLeaderboardHttpRequest(string apiToken, string client, string version, IEnumerable<string> ids)
      : base(apiToken, client, version)
    {
      FormData.Add(IdsKey, ids);
    }

    #endregion
  }
}
