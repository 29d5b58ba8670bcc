/*
 * Immutable record of a finished round. It holds wager, win and token as longs, plus session id
 * and signature strings, all stored as passed to the constructor. Nothing is validated, so a zero
 * or negative win is kept unchanged and null strings stay null.
 */
namespace Elrorex.Gdk.Payload
{
public class RoundEndedPayload
{
    private long _wager;
    private long _win;
    private long _token;
    private string _sessionId;
    private string _signature;

    public RoundEndedPayload(long wager, long win, long token, string sessionId, string signature)
    {
        _wager = wager;
        _win = win;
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

    public long Win
    {
        get {
            return _win;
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
