/*
 * Form post for event logging. It serializes the event data to JSON once, at construction, and
 * adds it with the api token to FormData only when Execute runs.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using CodeTitans.JSon;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class LogEventsHttpRequest: HttpFormDataRequest
  {
    #region Constants

    private const string EventsKey = "events";

    private const string ApiTokenKey = "api_token";

    #endregion

    #region Constructor

    public LogEventsHttpRequest(string apiToken, IEventData data)
    {
      // The Begin/End pair around Write wraps the event data in an outer JSON object.
      var builder = new JSonWriter();
      builder.WriteObjectBegin();
      builder.Write(data);
      builder.WriteObjectEnd();
      _data = builder.ToString();
      _token = apiToken;
    }

    #endregion

    #region Methods

    public override UnityWebRequest Execute(string url, bool isPost, bool isNoCache)
    {
      // Because the fields are added here and not in the constructor, FormData holds neither field
      // until Execute runs.
      FormData.Add(EventsKey, _data);
      FormData.Add(ApiTokenKey, _token);
      return base.Execute(url, isPost, isNoCache);
    }

    #endregion

    #region Fields

    private readonly string _data;

    private readonly string _token;

    #endregion
  }
}
