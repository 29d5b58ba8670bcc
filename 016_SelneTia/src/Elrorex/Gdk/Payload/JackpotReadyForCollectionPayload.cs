/*
 * Immutable carrier for a win id, a token, a session id and a signature. All are set in the
 * constructor and read through getters, with no checks, so null strings are stored as given.
 */
namespace Elrorex.Gdk.Payload
{
public class JackpotReadyForCollectionPayload
{
    private int _winId;
    private long _token;
    private string _sessionId;
    private string _signature;

    public JackpotReadyForCollectionPayload(int winId, long token, string sessionId, string signature)
    {
        _winId = winId;
        _token = token;
        _sessionId = sessionId;
        _signature = signature;
    }

    public int WinId
    {
        get {
            return _winId;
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
