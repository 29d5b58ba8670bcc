using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class SendMobilePayloadHttpRequest : DefaultHttpRequest
  {
    #region Constructor

    public SendMobilePayloadHttpRequest(string apiToken, string client, string version, IDictionary<string, string> payload) : 
      base(apiToken, client, version)
    {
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
