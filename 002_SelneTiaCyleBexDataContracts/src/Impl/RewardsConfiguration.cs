/*
 * Reads the reward service URLs. The collect-call URL is read unconditionally, so its key is
 * expected, while the list URL is optional and stays null when absent.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class RewardsConfiguration : IRewardsConfiguration, IJSonReadable
    {
        private const string RewardsCollectCallUrlKey = "rewards_collect_call_url";
        private const string RewardsListUrlKey = "rewards_list_url";

        public string RewardsCollectCallUrl { get; private set; }
        public string RewardsListUrl { get; private set; }

        public void Read(IJSonObject input)
        {
            RewardsCollectCallUrl = input[RewardsCollectCallUrlKey].StringValue;
			if (input.Contains(RewardsListUrlKey))
			{
				RewardsListUrl = input[RewardsListUrlKey].StringValue;
			}
        }

    }
}
