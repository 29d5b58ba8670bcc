/*
 * Form post that logs a CRM action: the base fields plus an event type, and also data, offer id
 * and token when they are not null. All of these are filled through properties after construction.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class LogCrmActionHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string EventTypeKey = "event_type";

    private const string DataKey = "data";

    private const string OfferIdKey = "offer_id";

    /// <summary>
    /// The key sent here is token, separate from the base api_token.
    /// </summary>
    private const string TokenKey = "token";

    #endregion

    #region Constructor

    public LogCrmActionHttpRequest(string apiToken, string client, string version) : 
      base(apiToken, client, version)
    {
    }

    #endregion

    #region Properties

    public string EventType 
    {
      get { return FormData.Get<string>(EventTypeKey); }
      // EventType has no null check, unlike Data, OfferId and Token, whose setters add nothing for
      // null.
      set { FormData.Add(EventTypeKey, value); }
    }

    public string Data 
    {
      get { return FormData.Get<string>(DataKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(DataKey, value);
        }
      }
    }

    public string OfferId 
    {
      get { return FormData.Get<string>(OfferIdKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(OfferIdKey, value);
        }
      }
    }

    public string Token 
    {
      get { return FormData.Get<string>(TokenKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(TokenKey, value);
        }
      }
    }

    #endregion
  }
}
