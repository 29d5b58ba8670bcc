/*
 * Keeps items keyed by id, creates them through the supplied factory and reconciles them against
 * item configuration lists. Each Update creates missing items, applies configuration to every
 * listed item, then removes, disposes and reports any item the list left out, so every call acts
 * as a full replacement. Listeners hear of added and removed items only after the loop has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables.Collections
{
	internal class ItemCollection : IEnumerable<IItem>, IDisposable
    {
        /// <summary>
        /// Called once with the id of each item not yet held.
        /// </summary>
        private readonly Func<int, IMutableItem> _createItem;
        private readonly IDictionary<int, IMutableItem> _items = new Dictionary<int, IMutableItem>();

        private ISet _parentSet;

        public ItemCollection(Func<int, IMutableItem> createItem)
        {
            _createItem = createItem;
        }

        public event Action<IEnumerable<IItem>> ItemsAdded;
        public event Action<IEnumerable<IItem>> ItemsRemoved;

        /// <summary>
        /// Updates the current items.
        /// </summary>
        /// <param name="items">The item configuration data to update the items with.</param>
        public void Update(IEnumerable<IItemConfiguration> items)
        {
            if (items == null)
                return;

            var addedItems = new List<IItem>();
            // Snapshot of current items; each id named in the update crosses its item off, and the
            // leftovers are removed. Example: holding 1, 2, 3 and receiving 2, 4 removes 1 and 3
            // and creates 4.
            var remainingItems = _items.Values.ToList();

            foreach (var itemData in items)
            {
                if (itemData == null)
                    continue;

                // A repeated id in one list finds the item created earlier in this loop, so it is
                // added once but updated twice.
                if (_items.ContainsKey(itemData.Id))
                    remainingItems.Remove(_items[itemData.Id]);
                else
                    addedItems.Add(CreateItem(itemData));

                // New items are updated here too, because CreateItem only stores the factory
                // result.
                _items[itemData.Id].Update(itemData);
            }

            if (addedItems.Any())
                HandleItemsAdded(addedItems);

            // remainingItems are taken out of _items, then disposed and reported.
            if(remainingItems.Any())
            {
                // Keys are copied to a list first because the dictionary cannot change while it is
                // being enumerated.
                foreach (var key in _items.Where(pair => remainingItems.Contains(pair.Value)).Select(pair => pair.Key).ToList())
                    _items.Remove(key);
                RemoveItems(remainingItems);
            }
        }

        private IItem CreateItem(IItemConfiguration data)
        {
            var newItem = _createItem(data.Id);
            _items[data.Id] = newItem;
            return newItem;
        }

        private void RemoveItems(IEnumerable<IMutableItem> items)
        {
            var removedItems = new List<IItem>();
            
            foreach (var item in items)
            {
                item.Dispose();
                removedItems.Add(item);
            }
            
            HandleItemsRemoved(removedItems);
        }
        private void HandleItemsRemoved(IEnumerable<IItem> items)
        {
           if(ItemsRemoved != null)  
            ItemsRemoved(items);
		}
        private void HandleItemsAdded(IEnumerable<IItem> items)
        {
            if (ItemsAdded != null)
                ItemsAdded(items);
		}
        #region IEnumerable<IItem> Members

        public IEnumerator<IItem> GetEnumerator()
        {
            return _items.Values.Cast<IItem>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            var itemsToRemove = _items.Values.ToList();
            RemoveItems(itemsToRemove);
            
            if (ItemsRemoved != null)
                ItemsRemoved(itemsToRemove.Cast<IItem>());
        }

        #endregion
    }
}
