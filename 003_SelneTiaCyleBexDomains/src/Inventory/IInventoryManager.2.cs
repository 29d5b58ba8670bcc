namespace SelneTia.CyleBex.Domains.Inventory
{
    using System;
    using System.Collections.Generic;
    using DataContracts;

    /// <summary>
    /// Added and removed events carry only the changed items; Updated signals any change.
    /// </summary>
    public interface IInventoryReader
    {
        IEnumerable<IDripPackage> DripPackages { get; }

        IEnumerable<ISubscription> Subscriptions { get; }

        event Action Updated;

        event Action<IEnumerable<IDripPackage>> DripPackagesAdded;

        event Action<IEnumerable<IDripPackage>> DripPackagesRemoved;

        event Action<IEnumerable<ISubscription>> SubscriptionsAdded;

        event Action<IEnumerable<ISubscription>> SubscriptionsRemoved;
    }

    /// <summary>
    /// Write side; Clear empties both drip packages and subscriptions.
    /// </summary>
    public interface IInventoryWriter : IInventoryReader
    {
        void Update(IEnumerable<DataContracts.IDripPackage> dripPackages);

        void Update(IEnumerable<DataContracts.ISubscription> subscriptions);

        void Clear();
    }
}
