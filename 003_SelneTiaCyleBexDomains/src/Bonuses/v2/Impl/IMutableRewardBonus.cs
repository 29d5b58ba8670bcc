/*
 * Lets the store replace a vault prize's value inside a reward bonus.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using DataContracts;

    internal interface IMutableRewardBonus
    {
        bool TryUpdateVaultPrize(IVaultInstance vault);
    }
}
