/*
 * Builds connections that all share the deferred-call factory given at construction, which each
 * connection uses for its retry and ping timers.
 */
using SelneTia.CyleBex.Core.Async;

namespace SelneTia.CyleBex.Infrastructure.Websocket
{
	public class WebsocketConnectionFactory : IWebsocketConnectionFactory
	{
		private readonly IDeferredCallFactory _deferredCallFactory;

		public WebsocketConnectionFactory(IDeferredCallFactory deferredCallFactory)
		{
			_deferredCallFactory = deferredCallFactory;
		}

		public IWebsocketConnection Create(string url)
		{
			return new WebsocketConnection(url, _deferredCallFactory);
		}
	}
}
