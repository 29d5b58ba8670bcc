/*
 * Creates one websocket connection object per server URL.
 */
namespace SelneTia.CyleBex.Infrastructure.Websocket
{
	public interface IWebsocketConnectionFactory
	{
		IWebsocketConnection Create(string url);
	}
}
