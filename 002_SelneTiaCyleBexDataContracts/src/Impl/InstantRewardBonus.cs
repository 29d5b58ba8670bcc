/*
 * Three reward bonus subtypes that add nothing but their own TypeId. All their parsing comes from
 * RewardBonus.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class InstantRewardBonus : RewardBonus, IInstantRewardBonus
	{
		public new const string TypeId = "instant_reward_bonus";
	}

	internal class TurboRewardBonus : RewardBonus, ITurboRewardBonus
	{
		public new const string TypeId = "turbo_reward_bonus";
	}

	internal class DailyRewardBonus : RewardBonus, IDailyRewardBonus
	{
		public new const string TypeId = "daily_reward_bonus";
	}
}
