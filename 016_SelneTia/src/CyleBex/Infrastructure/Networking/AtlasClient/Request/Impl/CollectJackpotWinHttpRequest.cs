/*
 * Internal request that sends the uncollected jackpot win ID as an int in its form data.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
	internal class CollectJackpotWinHttpRequest : DefaultHttpRequest
	{
		private const string UncollectedWinIdKey = "uncollected_win_id";

		public CollectJackpotWinHttpRequest(string apiToken, string client, string version, int uncollectedWinId)
			: base(apiToken, client, version)
		{
			FormData.Add(UncollectedWinIdKey, uncollectedWinId);
		}
	}
}
