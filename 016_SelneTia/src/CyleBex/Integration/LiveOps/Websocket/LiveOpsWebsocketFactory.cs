/*
 * Builds a WebsocketClient that is given a connection factory, a new LiveOps protocol object, the
 * deferred call factory and the main thread scheduler.
 */
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Infrastructure.Websocket;
using SelneTia.CyleBex.Integration.LiveOps.Websocket.Impl;
using SelneTia.CyleBex.Integration.Websocket;

namespace SelneTia.CyleBex.Integration.LiveOps.Websocket
{
    public class LiveOpsWebsocketFactory
    {
        private readonly IDeferredCallFactory _deferredCallFactory;
        private readonly IScheduler _mainThreadDispatcher;

        public LiveOpsWebsocketFactory(IDeferredCallFactory deferredCallFactory, IScheduler mainThreadDispatcher)
        {
            _deferredCallFactory = deferredCallFactory;
            _mainThreadDispatcher = mainThreadDispatcher;
        }

        public IWebsocketClient Create()
        {
            // One protocol object is passed in both the message factory slot and the parser slot.
            // Each Create makes a new one, so request ids start again at 1 for every client.
            var messagingProtocol = new LiveOpsMessagingProtocol();
            return new WebsocketClient(new WebsocketConnectionFactory(_deferredCallFactory),
                messagingProtocol,
                messagingProtocol,
                _deferredCallFactory,
                _mainThreadDispatcher);
        }
    }
}
