/*
 * Event data wrapping one JSON message, used for the subscribe, unsubscribe and long-poll reply
 * events.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Infrastructure.Faye2
{
    /// <summary>
    /// JSON event data
    /// </summary>
    public class JsonEventArg : EventArgs
    {
        public IJSonObject Value { get; private set; }

        public JsonEventArg(IJSonObject obj)
        {
            Value = obj;
        }
    }
}
