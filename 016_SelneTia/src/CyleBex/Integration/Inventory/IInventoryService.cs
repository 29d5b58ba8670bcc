/*
 * Adds a Refresh to the inventory reader, narrowed by flag options, that returns recurring rewards
 * update data.
 */
namespace SelneTia.CyleBex.Integration.Inventory
{
    using System;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Domains.Inventory;

    // Addtional refresh options, which extend base IPackageInventory.Refresh() options

    [Flags]
    public enum RefreshOption
    {
        /// <summary>
        /// Zero, so it is the empty mask; the other bits combine, e.g. Subscription | DripPackage
        /// == 3.
        /// </summary>
        All                    = 0,
        Subscription         = 1 << 0,
        DripPackage     = 1 << 1
    }

    public interface IInventoryService : IInventoryReader
    {
        IPromise<IRecurringRewardsUpdatesData> Refresh(RefreshOption option = RefreshOption.All, bool includeRewards = true);
    }
}
