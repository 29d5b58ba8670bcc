/*
 * Bundles a RecoveryStatus, a data string and an integer flags value, all fixed at construction.
 * The flags are kept as a raw int and are not interpreted here.
 */
using System;

namespace Elrorex.Gdk.Payload
{

public class RecoveryStatusPayload
{
    private RecoveryStatus _status;
    private string _data;
    private int _flags;

    public RecoveryStatusPayload(RecoveryStatus status, string data, int flags)
    {
        _status = status;
        _data = data;
        _flags = flags;
    }

    public RecoveryStatus Status
    {
        get {
            return _status;
        }
    }

    public string Data
    {
        get {
            return _data;
        }
    }

    public int Flags
    {
        get {
            return _flags;
        }
    }
}

}
