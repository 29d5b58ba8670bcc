/*
 * Request to collect bonuses. The whole sequence of bonus types is added as a single form entry
 * under an array-style key.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
	public class CollectBonusesHttpRequest : DefaultHttpRequest
	{
		private const string BonusTypesKey = "bonus_type[]";

		public CollectBonusesHttpRequest(string apiToken, string client, string version, IEnumerable<string> bonusTypes) : base(apiToken, client, version)
		{
			FormData.Add(BonusTypesKey, bonusTypes);
		}
	}
}
