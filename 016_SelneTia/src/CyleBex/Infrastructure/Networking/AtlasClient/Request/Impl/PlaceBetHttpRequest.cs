/*
 * JSON request for placing a bet. The constructor copies user id and game id into public fields
 * and gathers wager, token, session, signature and per-level wagers into a GdkParams. GetData
 * writes them all as one JSON body.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class PlaceBetHttpRequest: HttpJsonRequest
  {
    #region Constants

    private const string UserIdKey = "user_id";

    private const string GameIdKey = "game_id";

    #endregion

    #region Constructor

    /// <summary>
    /// Leaves UserId null, GameId 0 and GdkParams null until they are assigned.
    /// </summary>
    public PlaceBetHttpRequest()
    {
    }

    public PlaceBetHttpRequest(PlaceBetRequest request)
    {
      UserId = request.UserId;
      GameId = request.GameId;
      GdkParams = new GdkParams
      {
        Wager = request.Wager,
        Token = request.Token,
        SessionId = request.SessionId,
        GameSignature = request.GameSignature,
        WagerPerLevel = request.WagerPerLevel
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
      // The bet details go under a gdk_params member that follows user_id and game_id in the body.
      serializer.WriteObject("gdk_params").Write(GdkParams);
      serializer.WriteObjectEnd();
      serializer.WriteObjectEnd();

      return serializer.ToString();
    }

    #endregion
  }
}
