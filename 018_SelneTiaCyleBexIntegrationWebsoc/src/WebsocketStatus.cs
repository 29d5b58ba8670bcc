/*
 * Defines the states WebsocketClient reports through OnStateChanged, with fixed numbers 0 to 4,
 * and maps each one to a lowercase log name. A value outside the named ones, such as an integer
 * cast to the enum, falls through to the unknown name.
 */
namespace SelneTia.CyleBex.Integration.Websocket
{
    public enum WebsocketStatus
    {
        Connecting = 0,
        Connected = 1,
        Disconnected = 2,
        Subscribed = 3,
        Unsubscribed = 4
    }

    public static class WebsocketStatusExtension
    {
        private const string WebsocketConnected = "ws_connected";
        private const string WebsocketDisconnected = "ws_disconnected";
        private const string WebsocketConnecting = "ws_connecting";
        private const string WebsocketSubscribed = "ws_subscribed";
        private const string WebsocketUnsubscribed = "ws_unsubscribed";
        private const string WebsocketStateUnknown = "ws_unknown";

        /// <summary>
        /// Each named status returns its own constant, so the default branch is reached only by
        /// unnamed values.
        /// </summary>
        public static string ToLogName(this WebsocketStatus status)
        {
            switch (status)
            {
                case WebsocketStatus.Connected:
                    return WebsocketConnected;
                case WebsocketStatus.Connecting:
                    return WebsocketConnecting;
                case WebsocketStatus.Disconnected:
                    return WebsocketDisconnected;
                case WebsocketStatus.Subscribed:
                    return WebsocketSubscribed;
                case WebsocketStatus.Unsubscribed:
                    return WebsocketUnsubscribed;
                default:
                    return WebsocketStateUnknown;
            }
        }
    }
}
