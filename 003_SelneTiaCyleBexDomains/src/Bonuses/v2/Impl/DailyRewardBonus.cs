/*
 * Reward bonus wrapper for daily rewards; all of its behaviour comes from RewardBonus.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using DataContracts;

    internal class DailyRewardBonus : RewardBonus<IDailyRewardBonus>, IDailyRewardBonus
    {
        public DailyRewardBonus(IDailyRewardBonus bonus)
            : base(bonus)
        { }
    }
}
