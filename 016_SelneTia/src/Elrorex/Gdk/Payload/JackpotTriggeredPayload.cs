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

    public JackpotTriggeredPayload(int level, long wager, long token, string sessionId, string signature)
    {
        _level = level;
        _wager = wager;
        _token = token;
        _sessionId = sessionId;
        _signature = signature;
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
