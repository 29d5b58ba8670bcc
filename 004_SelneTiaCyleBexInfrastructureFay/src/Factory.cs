/*
 * Creates the client behind IFayeClient for a server URL, optionally allowing a WebSocket
 * transport.
 */
using SelneTia.CyleBex.Infrastructure.Faye2.Impl;

namespace SelneTia.CyleBex.Infrastructure.Faye2
{
    public static class Factory
    {
        public static IFayeClient Create(string url, bool allowWebsocket = true)
        {
            return new FayeClient(url, allowWebsocket);
        }
    }
}
