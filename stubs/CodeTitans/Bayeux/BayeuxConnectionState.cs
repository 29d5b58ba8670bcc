// Stands in for CodeTitans.Bayeux.BayeuxConnectionState of the CodeTitans Bayeux client library.
namespace CodeTitans.Bayeux
{
	/// <summary>
	/// Where a connection stands in the Bayeux exchange: Connecting while the handshake is out,
	/// Connected once the server has given a client id, Disconnected before and after.
	/// </summary>
	public enum BayeuxConnectionState
	{
		Disconnected,
		Connecting,
		Connected
	}
}
