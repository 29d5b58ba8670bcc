using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables.Collections
{
	/// <summary>
	/// Keyed by box tier ID; holds at most one tier per ID and raises events only for tiers added
	/// or removed by an update.
	/// </summary>
	internal class BoxTierCollection : IEnumerable<IBoxTier>
    {
        private readonly IDictionary<int, IMutableBoxTier> _boxTiers = new Dictionary<int, IMutableBoxTier>();

        public BoxTierCollection()
        {
        }

        public event Action<IEnumerable<IBoxTier>> BoxTiersAdded;
        public event Action<IEnumerable<IBoxTier>> BoxTiersRemoved;

        /// <summary>
        /// Gets a box tier with a specifc ID.
        /// </summary>
        /// <param name="boxTierId">The ID of the box tier to get.</param>
        /// <param name="boxTier">(Out) The box tier, or <c>null</c> if no box tier with that ID exists.</param>
        /// <returns><c>true</c> if a box tier was found, <c>false</c> if not.</returns>
        public bool TryGetBoxTier(int boxTierId, out IMutableBoxTier boxTier)
        {
            return _boxTiers.TryGetValue(boxTierId, out boxTier);
        }

        /// <summary>
        /// Updates the current box tiers.
        /// </summary>
        /// <param name="data">The box tier configuration data to update the box tiers with.</param>
        /// <param name="isAbsoluteUpdate">If <c>true</c>, the box tiers will be updated using 'replace' semantics, 
        /// meaning that any box tiers that are not represented in the update will be removed. 
        /// Otherwise, the update is an 'upsert' operation, and only the box tiers in the update will be modified.</param>
		public void Update(IEnumerable<IBoxTierConfiguration> data, bool isAbsoluteUpdate)
        {
            if (data == null)
                return;

            var addedBoxTiers = new List<IBoxTier>();
            // Snapshot of existing tiers; every tier matched by the update is taken out, so
            // whatever is left was absent from it.
            var remainingBoxTiers = _boxTiers.Values.ToList();

            foreach (var boxTierData in data)
            {
                if (boxTierData == null)
                    continue;

                // For a new ID, CreateBoxTier stores the tier in the dictionary first, so the
                // indexer on the following Update call always finds it.
                if (_boxTiers.ContainsKey(boxTierData.Id))
                    remainingBoxTiers.Remove(_boxTiers[boxTierData.Id]);
                else
                    addedBoxTiers.Add(CreateBoxTier(boxTierData));

                // A repeated ID in one update is updated again with the later data but is added
                // only once.
                _boxTiers[boxTierData.Id].Update(boxTierData);
            }

            // Added listeners fire before removals are applied, so they see tiers that a replace
            // update is about to drop.
            if (addedBoxTiers.Any() && BoxTiersAdded != null) 
                BoxTiersAdded(addedBoxTiers);

            // Upsert updates never remove; a replace update with every tier matched also returns
            // here.
            if (!isAbsoluteUpdate || !remainingBoxTiers.Any())
                return;

            foreach (var item in remainingBoxTiers)
                _boxTiers.Remove(item.Id);

            if (BoxTiersRemoved != null) 
                BoxTiersRemoved(remainingBoxTiers.Cast<IBoxTier>());
        }

        /// <summary>
        /// Only creates and registers the tier; its data is filled in by the caller's Update call.
        /// </summary>
        private IBoxTier CreateBoxTier(IBoxTierConfiguration data)
        {
            var newBoxTier = new BoxTier();
            _boxTiers[data.Id] = newBoxTier;
            return newBoxTier;
        }

        #region IEnumerable<IBoxTier> Members

        public IEnumerator<IBoxTier> GetEnumerator()
        {
            return _boxTiers.Values.Cast<IBoxTier>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
