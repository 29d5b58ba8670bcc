// Stands in for CodeTitans.Bayeux.BayeuxConnectionTypes of the CodeTitans Bayeux client library.
namespace CodeTitans.Bayeux
{
	/// <summary>
	/// Bayeux transports. This client speaks long-polling only.
	/// </summary>
	public enum BayeuxConnectionTypes
	{
		LongPolling,
		WebSocket
	}
}
