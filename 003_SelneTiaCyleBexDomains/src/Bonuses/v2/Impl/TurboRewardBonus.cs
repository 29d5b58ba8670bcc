/*
 * Reward bonus wrapper for turbo rewards; it only fixes the contract type for RewardBonus.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using DataContracts;

    internal class TurboRewardBonus : RewardBonus<ITurboRewardBonus>, ITurboRewardBonus
    {
        public TurboRewardBonus(ITurboRewardBonus bonus)
            : base(bonus)
        { }
    }
}
