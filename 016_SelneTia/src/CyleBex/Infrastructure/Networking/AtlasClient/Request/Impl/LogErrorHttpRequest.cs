/*
 * Form post for an error log. It holds the base fields, error[type] and error[message] set through
 * properties, and any custom parameters nested under error[custom_params][...].
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class LogErrorHttpRequest: DefaultHttpRequest
  {
    #region Constants

    private const string TypeKey = "error[type]";

    private const string MessageKey = "error[message]";

    private const string CustomParamsKey = "error[custom_params]";

    #endregion

    #region Constructor

    public LogErrorHttpRequest(string apiToken, string client, string version) : 
      base(apiToken, client, version)
    {
    }

    #endregion

    #region Properties

    public string Type
    {
      get { return FormData.Get<string>(TypeKey); }
      set { FormData.Add(TypeKey, value);}
    }

    public string Message
    {
      get { return FormData.Get<string>(MessageKey); }
      set { FormData.Add(MessageKey, value);}
    }

    #endregion

    #region Public

    /// <summary>
    /// Can be called more than once; each call adds its pairs to FormData.
    /// </summary>
    public void AddCustomParams(IDictionary<string, string> customParams)
    {
      if (customParams != null)
      {
        foreach (var pair in customParams)
        {
          // Builds a double-bracketed key: the pair ("scene", "Lobby") becomes
          // error[custom_params][scene] = Lobby. A null dictionary adds nothing.
          FormData.Add(CustomParamsKey + "[" + pair.Key + "]", pair.Value);
        }
      }
    }

    #endregion
  }
}
