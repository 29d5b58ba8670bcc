/*
 * Form request that carries only the base api_token, client and version fields and adds none of
 * its own.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class GeotrackingHttpRequest : DefaultHttpRequest
  {
    #region Constructor

    public GeotrackingHttpRequest(string apiToken, string client, string version) : 
      base(apiToken, client, version)
    {
    }

    #endregion
  }
}
