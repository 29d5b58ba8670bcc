/*
 * Base form request whose constructor puts api_token, client and version into FormData, then
 * copies each optional pair. Subclasses add their own fields after it.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class DefaultHttpRequest : HttpFormDataRequest
  {
    #region Constants

    private const string ApiTokenKey = "api_token";

    private const string ClientKey = "client";

    private const string VersionKey = "version";

    #endregion

    #region Constructor

    public DefaultHttpRequest(string apiToken, string client, string version, IDictionary<string, string> optional = null)
    {
      FormData.Add(ApiTokenKey, apiToken);
      FormData.Add(ClientKey, client);
      FormData.Add(VersionKey, version);

      // A null optional dictionary adds nothing beyond the three fixed fields.
      if (optional != null)
      {
        foreach (var pair in optional)
        {
          FormData.Add(pair.Key, pair.Value);
        }
      }
    }

    #endregion
  }
}
