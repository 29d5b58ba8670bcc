using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class SendMobilePayloadHttpRequest : DefaultHttpRequest
  {
    #region Constructor

    /// <summary>
    /// A name, when given, tells what sent the payload (e.g. "deeplink") under the name key.
    /// </summary>
    public SendMobilePayloadHttpRequest(string apiToken, string client, string version, IDictionary<string, string> payload, string name = null) : 
      base(apiToken, client, version)
    {
      if (name != null)
      {
        FormData.Add("name", name);
      }
      if (payload != null)
      {
        foreach (var pair in payload)
        {
          // Each pair is nested under payload. For example, ("type", "push") becomes
          // payload[type]=push. A null payload adds nothing.
          FormData.Add(string.Format("payload[{0}]", pair.Key), pair.Value);
        }
      }
    }

    #endregion
  }
}
