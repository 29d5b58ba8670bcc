using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  /// <summary>
  /// Derives from HttpFormDataRequest rather than DefaultHttpRequest. The form therefore starts
  /// with device_id instead of api_token, followed by client, version and any optional pairs.
  /// </summary>
  public class InstallHttpRequest : HttpFormDataRequest
  {
    #region Constants

    private const string DeviceIdKey = "device_id";

    private const string ClientKey = "client";

    private const string VersionKey = "version";

    #endregion

    #region Constructor

    public InstallHttpRequest(string deviceId, string client, string version, IDictionary<string, string> optional = null)
    {
      FormData.Add(DeviceIdKey, deviceId);
      FormData.Add(ClientKey, client);
      FormData.Add(VersionKey, version);

      // A null optional dictionary adds nothing.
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
