using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  /// <summary>
  /// Form request that chooses which parts of the game state the server returns. Each flag is sent
  /// as the text "true" or "false".
  /// </summary>
  internal class GameUpdateHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string GlobalVaultKey = "global_vault";

    private const string UserKey = "user_info";

    private const string BonusesKey = "bonuses";

    private const string JackpotsKey = "jackpots";

    private const string GameKey = "game_id";

    private const string GameCategoriesKey = "game_categories";

    #endregion

    #region Constructor

    public GameUpdateHttpRequest(string apiToken, string client, string version, IDictionary<string, string> optional = null) 
      : base(apiToken, client, version, optional)
    {
    }

    #endregion

    #region Properties

    public bool GlobalVault
    {
      // Reads true only for the exact string "true". Any other stored value, including "True",
      // reads as false.
      get { return FormData.Get<string>(GlobalVaultKey) == "true"; }
      set { FormData.Add(GlobalVaultKey, value ? "true" : "false"); }
    }

    public bool User
    {
      get { return FormData.Get<string>(UserKey) == "true"; }
      set { FormData.Add(UserKey, value ? "true" : "false"); }
    }

    public bool Bonuses
    {
      get { return FormData.Get<string>(BonusesKey) == "true"; }
      set { FormData.Add(BonusesKey, value ? "true" : "false"); }
    }

    public bool Jackpots
    {
      get { return FormData.Get<string>(JackpotsKey) == "true"; }
      set { FormData.Add(JackpotsKey, value ? "true" : "false"); }
    }

    public bool GameCategories
    {
      get { return FormData.Get<string>(GameCategoriesKey) == "true"; }
      set { FormData.Add(GameCategoriesKey, value ? "true" : "false"); }
    }

    /// <summary>
    /// Game is sent as an integer under the game_id key.
    /// </summary>
    public int Game
    {
      get { return FormData.Get<int>(GameKey); }
      set { FormData.Add(GameKey, value); }
    }

    #endregion
  }
}
