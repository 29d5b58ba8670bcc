namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  /// <summary>
  /// Form request for one slot spin. SlotMachineId, GdmString and UserId are written as given. Bet
  /// is a string and is skipped when null.
  /// </summary>
  public class ProcessSpinHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string SlotMachineIdKey = "slot_machine_id";

    private const string GdmStringKey = "gdm_string";

    private const string UserIdKey = "user_id";

    private const string BetKey = "bet";

    #endregion

    #region Constructor

    public ProcessSpinHttpRequest(string apiToken, string client, string version) : 
      base(apiToken, client, version)
    {
    }

    /// <summary>
    /// A spin from the game: its game id names the slot machine, its JSON payload is the GDM
    /// string and its wager, when not zero, the bet. Like the bet requests it carries no token,
    /// client or version.
    /// </summary>
    public ProcessSpinHttpRequest(ProcessSpinRequest request) : 
      this(null, null, null)
    {
      SlotMachineId = request.GameId == null ? null : request.GameId.Value.ToString();
      GdmString = request.JsonPayload;
      UserId = request.UserId;
      if (request.Wager != 0)
      {
        Bet = request.Wager.ToString();
      }
    }

    #endregion

    #region Properties

    public string SlotMachineId 
    {
      get { return FormData.Get<string>(SlotMachineIdKey); }
      set { FormData.Add(SlotMachineIdKey, value);}
    }

    public string GdmString 
    {
      get { return FormData.Get<string>(GdmStringKey); }
      set { FormData.Add(GdmStringKey, value);}
    }

    public string UserId 
    {
      get { return FormData.Get<string>(UserIdKey); }
      set { FormData.Add(UserIdKey, value);}
    }

    public string Bet
    {
      get { return FormData.Get<string>(BetKey); }
      set
      {
        if (value != null)
        {
          FormData.Add(BetKey, value);
        }
      }
    }

    #endregion
  }
}
