namespace Elrorex.Gdk.Payload
{
/// <summary>
/// Immutable event data for a triggered jackpot. It holds the level and the long wager along with
/// the token, session and signature exactly as received.
/// </summary>
public class JackpotTriggeredPayload
{
    private int _level;
    private long _wager;
    private long _token;
    private string _sessionId;
    private string _signature;
    private long _bonus;
    private int? _multiplier;

    public JackpotTriggeredPayload(int level, long wager, long token, string sessionId, string signature, long bonus = 0, int? multiplier = null)
    {
        _bonus = bonus;
        _multiplier = multiplier;
        _level = level;
        _wager = wager;
        _token = token;
        _sessionId = sessionId;
        _signature = signature;
    }

    /// <summary>
    /// The bonus won with the jackpot and the multiplier applied to the win, as the engine reports
    /// them; 0 and null when it reports none.
    /// </summary>
    public long Bonus
    {
        get {
            return _bonus;
        }
    }

    public int? Multiplier
    {
        get {
            return _multiplier;
        }
    }

    public int Level
    {
        get {
            return _level;
        }
    }

    public long Wager
    {
        get {
            return _wager;
        }
    }

    public long Token
    {
        get {
            return _token;
        }
    }

    public string SessionId
    {
        get {
            return _sessionId;
        }
    }

    public string Signature
    {
        get {
            return _signature;
        }
    }
}

}
