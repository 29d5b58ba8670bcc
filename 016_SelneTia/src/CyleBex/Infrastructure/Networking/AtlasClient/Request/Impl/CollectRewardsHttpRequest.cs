/*
 * Default request that sends a list of uncollected reward ids. The ids are stored as a List<int>
 * in the form data under a key with a [] suffix, which is the form the getter reads back.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class CollectRewardsHttpRequest : DefaultHttpRequest
    {
        private const string UncollectedRewardIdsKey = "uncollected_reward_ids[]";

        public CollectRewardsHttpRequest(string apiToken, string client, string version,
            IEnumerable<int> uncollectedRewardIds, IDictionary<string, string> optional = null)
            : base(apiToken, client, version, optional)
        {
            UncollectedRewardIds = uncollectedRewardIds;
        }

        public IEnumerable<int> UncollectedRewardIds
        {
            get { return FormData.Get<List<int>>(UncollectedRewardIdsKey); }
            // Null is ignored. A List<int> is stored as given and any other sequence is copied
            // with ToList, so the getter's Get<List<int>> always finds a list.
            set { if (value != null) FormData.Add(UncollectedRewardIdsKey, value as List<int> ?? value.ToList()); }
        }
    }
}
