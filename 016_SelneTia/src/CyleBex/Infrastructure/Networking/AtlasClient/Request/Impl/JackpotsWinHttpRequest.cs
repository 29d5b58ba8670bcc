/*
 * Builds the form post that claims a jackpot win, after the base api_token, client and version.
 * Game and user ids go at the top level; tier, wager, token, session and signature go under
 * gdk_params[...] keys. The request-based constructor takes the three base values from the request
 * itself. It fills every field through the property setters, and none of them skip null.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  internal class JackpotsWinHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string GameIdKey = "game_id";

    private const string UserIdKey = "user_id";

    private const string TierPositionKey = "gdk_params[tier_position]";

    private const string WagerKey = "gdk_params[wager]";

    private const string TokenKey = "gdk_params[token]";

    private const string GdkSessionIdKey = "gdk_params[gdk_session_id]";

    private const string GameSignatureKey = "gdk_params[game_signature]";

    #endregion

    #region Constructor

    public JackpotsWinHttpRequest(string apiToken, string client, string version, IDictionary<string, string> optional = null)
      : base(apiToken, client, version, optional)
    {
    }

    public JackpotsWinHttpRequest(JackpotsWinRequest request)
      : this(request.ApiToken, request.Client, request.Version)
    {
      // A missing game id becomes 0 through GetValueOrDefault, so the game_id field is still sent.
      GameId = request.GameId.GetValueOrDefault();
      UserId = request.UserId;
      TierPosition = request.TierPosition;
      Wager = request.Wager;
      Token = request.Token;
      // The request's SessionId goes to the gdk_params[gdk_session_id] key.
      GdkSessionId = request.SessionId;
      GameSignature = request.GameSignature;
      // The optional parts of the win are left out when absent.
      if (request.BonusWin != null)
      {
        FormData.Add("gdk_params[bonus_win]", request.BonusWin.Value);
      }
      if (request.WinMultiplier != null)
      {
        FormData.Add("gdk_params[win_multiplier]", request.WinMultiplier.Value);
      }
    }

    #endregion

    #region Properties

    public int GameId
    {
      get { return FormData.Get<int>(GameIdKey); }
      set { FormData.Add(GameIdKey, value); }
    }

    public string UserId
    {
      get { return FormData.Get<string>(UserIdKey); }
      set { FormData.Add(UserIdKey, value); }
    }

    public int TierPosition
    {
      get { return FormData.Get<int>(TierPositionKey); }
      set { FormData.Add(TierPositionKey, value); }
    }

    /// <summary>
    /// Wager and Token are stored as long values, wider than the int game id and tier.
    /// </summary>
    public long Wager
    {
      get { return FormData.Get<long>(WagerKey); }
      set { FormData.Add(WagerKey, value); }
    }

    public long Token
    {
      get { return FormData.Get<long>(TokenKey); }
      set { FormData.Add(TokenKey, value); }
    }

    public string GdkSessionId
    {
      get { return FormData.Get<string>(GdkSessionIdKey); }
      set { FormData.Add(GdkSessionIdKey, value); }
    }

    public string GameSignature
    {
      get { return FormData.Get<string>(GameSignatureKey); }
      set { FormData.Add(GameSignatureKey, value); }
    }

    #endregion
  }
}
