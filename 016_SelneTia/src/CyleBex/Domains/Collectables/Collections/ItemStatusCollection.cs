using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables.Impl;

namespace SelneTia.CyleBex.Domains.Collectables.Collections
{
	/// <summary>
	/// Holds one status per item ID. _collectionStatusUpdated is set by each status's Updated event
	/// and reset at the start of each update to decide whether to raise Updated.
	/// </summary>
	public class ItemStatusCollection : IEnumerable<IItemStatus>
    {
        private readonly IDictionary<int, IMutableItemStatus> _statuses;

        private bool _collectionStatusUpdated;
        private IEnumerable<int> _allItemIds;

        public ItemStatusCollection()
        {
            _statuses = new Dictionary<int, IMutableItemStatus>();
        }

        public event Action Updated;

        public void SetAllItemIds(IEnumerable<int> allItemIds)
        {
            _allItemIds = allItemIds;
        }
        
        /// <summary>
        /// Updates the item statuses in the collection based on an opened box response.
        /// </summary>
        /// <param name="openBoxResponse">The data to update the collection statuses from.</param>
        public void Update(IOpenedBoxResponse openBoxResponse)
        {
            var toAdd = new List<IItemStatus>();
            
            // Reset before the loop so only status changes made during this update count.
            _collectionStatusUpdated = false;
            foreach (var kvp in openBoxResponse.ItemUpdates)
            {
                var itemId = kvp.Key;
                
                // CreateItemStatus stores the new status in _statuses, so the lookup below always
                // succeeds.
                if(!_statuses.ContainsKey(itemId))
                    toAdd.Add(CreateItemStatus(itemId));

                // An opened box only moves items from UNCOLLECTED to COLLECTED; other states
                // and new statuses in their initial state stay as they are.
                if (_statuses[itemId].State == ItemState.UNCOLLECTED)
                    _statuses[itemId].Update(ItemState.COLLECTED);
            }

            // Raised once per update, only if some status reported a change or a new status was
            // created.
            if (_collectionStatusUpdated || toAdd.Any())
                if (Updated != null)
                    Updated();
        }
        
        /// <summary>
        /// Updates all the item statuses in the collection.
        /// </summary>
        /// <param name="itemUpdates">The data to update the collection items from.</param>
        /// <param name="isAbsoluteUpdate">If <c>true</c>, the statuses will be updated using 'replace' semantics.
        /// Otherwise, the update is an 'upsert' operation, and only the statuses in the update will be modified.</param>
        public void Update(IDictionary<int, ItemState> itemUpdates, bool isAbsoluteUpdate)
        {
            // Statuses still here after processing were absent from the update; only a replace
            // update removes them.
            var remain = _statuses.Values.ToList();

            var toAddList = new List<IItemStatus>();

            _collectionStatusUpdated = false;
            foreach (var kvp in itemUpdates)
            {
                var itemId = kvp.Key;
                var itemState = kvp.Value;

                ProcessItemState(itemId, itemState, toAddList, remain);
            }

            if (isAbsoluteUpdate)
            {
                if (remain.Any())
                {
                    // Removed statuses keep their Updated handler, and removal alone does not
                    // raise Updated.
                    foreach (var itemStatus in remain)
                        _statuses.Remove(itemStatus.Id);
                }
            }

            if (_collectionStatusUpdated || toAddList.Any())
                if (Updated != null)
                    Updated();
        }
        
        private void ProcessItemState(int itemId, ItemState state, List<IItemStatus> toAdd, List<IMutableItemStatus> toRemove)
        {
            //if the item already has state and is not in the 'toRemove' collection, remove it from that, otherwise add it do the add collection
            if (_statuses.ContainsKey(itemId))
                toRemove.Remove(_statuses[itemId]);
            else
                toAdd.Add(CreateItemStatus(itemId));

            // Whether this changes anything is left to the status; only its Updated event marks
            // the collection as changed.
            _statuses[itemId].Update(state);
        }

        private IItemStatus CreateItemStatus(int itemId)
        {
            var itemStatus = new ItemStatus(itemId);
            itemStatus.Updated += HandleItemStatusUpdated;

            _statuses[itemId] = itemStatus;

            return itemStatus;
        }

        private void HandleItemStatusUpdated()
        {
            _collectionStatusUpdated = true;
        }

        #region IEnumerable<IItemStatus> Members

        public IEnumerator<IItemStatus> GetEnumerator()
        {
            return _statuses.Values.Cast<IItemStatus>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Creating a status here raises no collection Updated event.
        /// </summary>
        internal IMutableItemStatus GetOrCreateStatus(int itemId)
        {
            IMutableItemStatus status;
            if (!_statuses.TryGetValue(itemId, out status))
            {
                CreateItemStatus(itemId);
                status = _statuses[itemId];
            }
            return status;
        }
        #endregion
    }
}
