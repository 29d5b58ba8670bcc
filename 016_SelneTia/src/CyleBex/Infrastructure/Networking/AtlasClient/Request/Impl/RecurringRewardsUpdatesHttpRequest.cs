/*
 * Builds a form request for recurring-reward updates from a reward option string and a flag that
 * is sent as "true" or "false" under include_rewards.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class RecurringRewardsUpdatesHttpRequest : DefaultHttpRequest
    {
        #region consts

        private const string RecurringRewardOptionKey = "recurring_reward_option";
        private const string IncludeRewardsKey = "include_rewards";

        #endregion //consts

        #region .ctor

        public RecurringRewardsUpdatesHttpRequest(
            string apiToken, string client, string version, string recurringRewardOption, bool includeRewards)
            : base(apiToken, client, version, null)
        {
            // Both setters run in the constructor, so both keys are in the form even when the
            // option is null or the flag is false.
            RecurringRewardOption = recurringRewardOption;
            IncludeRewards = includeRewards;
        }

        #endregion //.ctor

        #region Properties

        public string RecurringRewardOption
        {
            get { return FormData.Get<string>(RecurringRewardOptionKey); }
            set { FormData.Add(RecurringRewardOptionKey, value); }
        }

        public bool IncludeRewards
        {
            // Only the exact string "true" reads back as true. A missing entry or any other text
            // reads as false.
            get { return FormData.Get<string>(IncludeRewardsKey) == "true"; }
            set { FormData.Add(IncludeRewardsKey, value ? "true" : "false"); }
        }

        #endregion //Properties
    }
}
