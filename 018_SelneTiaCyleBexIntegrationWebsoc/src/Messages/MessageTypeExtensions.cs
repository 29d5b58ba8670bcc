/*
 * Maps a control message type to its lowercase wire name. Any other value, Unknown included,
 * throws ArgumentOutOfRangeException, so callers must pass one of the three listed types.
 */
using System;

namespace SelneTia.CyleBex.Integration.Websocket.Messages
{
    public static class MessageTypeExtensions
    {
        public static string AsString(this ControlMessageType type)
        {
            switch (type)
            {
                case ControlMessageType.Handshake:
                    return "handshake";
                case ControlMessageType.Subscribe:
                    return "subscribe";
                case ControlMessageType.Unsubscribe:
                    return "unsubscribe";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
