/*
 * JSON request for settling a bet. User and game ids are top-level members, while wager, token,
 * session, signature and win are gathered into a GdkParams that GetData writes under gdk_params.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class SettleBetHttpRequest: HttpJsonRequest
  {
    #region Constants

    private const string UserIdKey = "user_id";
    
    private const string GameIdKey = "game_id";

    #endregion

    #region Constructor

    /// <summary>
    /// Leaves UserId null, GameId 0 and GdkParams null until they are assigned.
    /// </summary>
    public SettleBetHttpRequest()
    {
    }

    public SettleBetHttpRequest(SettleBetRequest request)
    {
      UserId = request.UserId;
      GameId = request.GameId;
      // In this GdkParams, Win takes the place of the per-level wagers that PlaceBetHttpRequest
      // sends.
      GdkParams = new GdkParams
      {
        Wager = request.Wager,
        Token = request.Token,
        SessionId = request.SessionId,
        GameSignature = request.GameSignature,
        Win = request.Win
      };
    }

    #endregion

    #region Properties
    public string UserId;

    public int GameId;

    public GdkParams GdkParams;

    #endregion

    #region Override

    public override string GetData()
    {
      var serializer = new JSonWriter();
      serializer.WriteObjectBegin();
      serializer.WriteMember(UserIdKey, UserId);
      serializer.WriteMember(GameIdKey , GameId);
      serializer.WriteObject("gdk_params").Write(GdkParams);
      serializer.WriteObjectEnd();
      serializer.WriteObjectEnd();

      return serializer.ToString();
    }

    #endregion

  }
}
