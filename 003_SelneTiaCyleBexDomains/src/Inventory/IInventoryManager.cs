using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Inventory {
    /// <summary>
    /// Each Update replaces the whole set of that kind; items left out of the new set are treated
    /// as removed. Write side; Clear empties both drip packages and subscriptions.
    /// </summary>
    public interface IInventoryWriter : IInventoryReader {
        void Update(IEnumerable<DataContracts.IDripPackage> dripPackages);
        void Update(IEnumerable<DataContracts.ISubscription> subscriptions);
        void Clear();
    }

    /// <summary>
    /// Added and removed events carry only the changed items; Updated signals any change.
    /// </summary>
    public interface IInventoryReader {
        event Action Updated;
        event Action<IEnumerable<IDripPackage>> DripPackagesAdded;
        event Action<IEnumerable<IDripPackage>> DripPackagesRemoved;
        event Action<IEnumerable<ISubscription>> SubscriptionsAdded;
        event Action<IEnumerable<ISubscription>> SubscriptionsRemoved;
        IEnumerable<IDripPackage> DripPackages { get; }
        IEnumerable<ISubscription> Subscriptions { get; }
    }
}
