/*
 * Reward bonus wrapper for instant rewards; it adds nothing beyond its contract type.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using DataContracts;

    internal class InstantRewardBonus : RewardBonus<IInstantRewardBonus>, IInstantRewardBonus
    {
        public InstantRewardBonus(IInstantRewardBonus bonus)
            : base(bonus)
        { }
    }
}
