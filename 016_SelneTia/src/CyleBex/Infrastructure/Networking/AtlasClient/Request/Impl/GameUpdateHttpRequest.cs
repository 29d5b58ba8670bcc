/*
 * Builds the form post that asks for a game state update. It carries one true/false flag per
 * section (vault, user info, bonuses, jackpots, categories, progression meter, levels, rewards,
 * allocated items, piggy bank) plus a game id. Every flag property writes the text "true" or
 * "false" into FormData and reads it back by comparing with "true". The request-based constructor
 * sets nine of the ten flags from a GameUpdateRequest.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  internal class GameUpdateHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string GlobalVaultKey = "global_vault";

    private const string UserKey = "user_info";

    private const string BonusesKey = "bonuses";

    private const string JackpotsKey = "jackpots";

    private const string GameKey = "game_id";

    private const string GameCategoriesKey = "game_categories";

    private const string ProgressionMeterKey = "progression_meter";

    private const string LevelsKey = "levels";

    private const string UncollectedRewardsKey = "uncollected_rewards";

    private const string AllocatedItemsKey = "allocated_items";

    private const string PiggyBankKey = "piggy_bank";

    #endregion

    #region Constructor

    /// <summary>
    /// Passes any optional pairs to the base constructor, which adds them after api_token, client
    /// and version.
    /// </summary>
    public GameUpdateHttpRequest(string apiToken, string client, string version, IDictionary<string, string> optional = null) 
      : base(apiToken, client, version, optional)
    {
    }

    /// <summary>
    /// Takes the request's flags; the game id, bonus types and meter flag are left to the caller.
    /// </summary>
    public GameUpdateHttpRequest(string apiToken, string client, string version, GameUpdateRequest request)
      : this(apiToken, client, version)
    {
      // Each line runs a flag setter, and the flag setters have no null path, so each of these
      // nine keys gets "true" or "false".
      GlobalVault = request.GlobalVault;
      User = request.User;
      Bonuses = request.Bonuses;
      Jackpots = request.Jackpots;
      GameCategories = request.GameCategories;
      Levels = request.Levels;
      UncollectedRewards = request.UncollectedRewards;
      AllocatedItems = request.AllocatedItems;
      PiggyBank = request.PiggyBank;
    }

    #endregion

    #region Properties

    public bool GlobalVault
    {
      // Any stored text other than exactly "true" reads as false; for example, "True" or "1" both
      // give false. Anything else that writes this key must use the setter's lower-case form.
      get { return FormData.Get<string>(GlobalVaultKey) == "true"; }
      // Flags are sent as the strings "true" and "false" rather than as bool values.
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

    public bool ProgressionMeter
    {
      get { return FormData.Get<string>(ProgressionMeterKey) == "true"; }
      set { FormData.Add(ProgressionMeterKey, value ? "true" : "false"); }
    }

    public bool Levels
    {
      get { return FormData.Get<string>(LevelsKey) == "true"; }
      set { FormData.Add(LevelsKey, value ? "true" : "false"); }
    }

    public bool UncollectedRewards
    {
      get { return FormData.Get<string>(UncollectedRewardsKey) == "true"; }
      set { FormData.Add(UncollectedRewardsKey, value ? "true" : "false"); }
    }

    public bool AllocatedItems
    {
      get { return FormData.Get<string>(AllocatedItemsKey) == "true"; }
      set { FormData.Add(AllocatedItemsKey, value ? "true" : "false"); }
    }

    public bool PiggyBank
    {
      get { return FormData.Get<string>(PiggyBankKey) == "true"; }
      set { FormData.Add(PiggyBankKey, value ? "true" : "false"); }
    }

    public int Game
    {
      // Unlike the flags, the game id is stored as an int and read back with Get<int>.
      get { return FormData.Get<int>(GameKey); }
      set { FormData.Add(GameKey, value); }
    }

    #endregion
  }
}
