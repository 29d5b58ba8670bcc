/*
 * Builds the install form post without DefaultHttpRequest: it starts from a device_id rather than
 * an api token, then adds client, version, an optional language and any optional pairs. The
 * request-based constructor adds the device's extra id, OS, device_high_level, an api_token and
 * each DeviceInfo entry under a device_info[key] name.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class InstallHttpRequest : HttpFormDataRequest
  {
    #region Constants

    private const string DeviceIdKey = "device_id";

    private const string ClientKey = "client";

    private const string VersionKey = "version";

    private const string LanguageKey = "language";

    #endregion

    #region Constructor

    public InstallHttpRequest(string deviceId, string client, string version, IDictionary<string, string> optional = null, string language = null)
    {
      // A null language is left out of the form.
      if (language != null)
      {
        // Language is added before the fixed fields, so when present it comes first in FormData.
        FormData.Add(LanguageKey, language);
      }
      FormData.Add(DeviceIdKey, deviceId);
      FormData.Add(ClientKey, client);
      FormData.Add(VersionKey, version);

      if (optional != null)
      {
        foreach (var pair in optional)
        {
          FormData.Add(pair.Key, pair.Value);
        }
      }
    }

    /// <summary>
    /// The device's own details go beside the three fixed fields, the hardware ones grouped under
    /// device_info[...]; null fields are left out.
    /// </summary>
    public InstallHttpRequest(InstallRequest request)
      : this(request.DeviceId, request.Client, request.Version, null, request.Language)
    {
      FormData.Add("device_id_three", request.DeviceIdThree);
      FormData.Add("device_os", request.DeviceOs);
      FormData.Add("device_high_level", request.DeviceHighLevel);
      FormData.Add("api_token", request.ApiToken);
      if (request.DeviceInfo != null)
      {
        foreach (var pair in request.DeviceInfo)
        {
          // Each entry becomes a bracketed key; for example, the key "model" is sent as
          // device_info[model].
          FormData.Add(string.Format("device_info[{0}]", pair.Key), pair.Value);
        }
      }
    }

    #endregion
  }
}
