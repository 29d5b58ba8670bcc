/*
 * Immutable record of a round's start. It holds a wager, a token, a session id and a signature,
 * plus an optional wager per level. Every value is stored exactly as passed, and nothing reads or
 * checks it here.
 */
namespace Elrorex.Gdk.Payload
{
public class RoundStartedPayload
{
    private long _wager;
    private long _token;
    private string _sessionId;
    private string _signature;
    private long _wagerPerLevel;

    /// <summary>
    /// wagerPerLevel is a trailing optional parameter, so calls that pass only the first four
    /// arguments store 0 for it.
    /// </summary>
    public RoundStartedPayload(long wager, long token, string sessionId, string signature, long wagerPerLevel = 0)
    {
        _wagerPerLevel = wagerPerLevel;
        _wager = wager;
        _token = token;
        _sessionId = sessionId;
        _signature = signature;
    }

    public long Wager
    {
        get {
            return _wager;
        }
    }

    /// <summary>
    /// The wager of one bet level, as the engine reports it; 0 when it reports none.
    /// </summary>
    public long WagerPerLevel
    {
        get {
            return _wagerPerLevel;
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
