/*
 * Keeps one player's sets by id, syncs them with a list of set configurations, and re-raises each
 * set's item and completion events as events of the whole collection. Update creates sets that are
 * missing through the injected factory and subscribes to them. It then pushes each configuration
 * into its set, and disposes and unsubscribes every set whose id is absent from the input. Dispose
 * runs the same removal for all held sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Collectables.Collections
{
    /// <summary>
    /// This collection only represents the sets owned by one player 
    /// it is therefor a wrapper for a dictionary
    /// and does not deal with searching for sets in other players accounts.
    /// </summary>
    internal class SetCollection : IEnumerable<ISet>, IDisposable
    {
        /// <summary>
        /// Keyed by configuration Id, but RemoveSets removes by the set's own Id, so the two must
        /// match or a removed set stays in the dictionary.
        /// </summary>
        private readonly IDictionary<int, IMutableSet> _sets = new Dictionary<int, IMutableSet>();
        private readonly Func<IMutableSet> _createSet;

        public SetCollection(Func<IMutableSet> createSet)
        {
            if (createSet == null)
            {
                throw new ArgumentNullException("createSet");
            }

            _createSet = createSet;
        }

        public event Action<IEnumerable<ISet>> SetsRemoved;
        public event Action<IEnumerable<ISet>> SetsAdded;
        public event Action<IEnumerable<IItem>> ItemsAdded;
        public event Action<IEnumerable<IItem>> ItemsRemoved;
        public event Action<IEnumerable<IReward>> SetCompleted;

        public bool TryGetSet(int id, out IMutableSet set)
        {
            return _sets.TryGetValue(id, out set);
        }

        public void Update(IEnumerable<ISetConfiguration> sets, IAlbum parentAlbum = null)
        {
            // A null list leaves every set in place, while an empty list removes them all.
            if (sets == null)
            {
                return;
            }

            var newSets = new List<ISet>();
            // Starts as every current set, and each id found in the input is struck off. Example:
            // held ids 1, 2, 3 and input 2, 4 create set 4 and remove sets 1 and 3.
            var removedSets = _sets.Values.ToList();
            foreach (var setData in sets)
            {
                if (setData == null)
                {
                    continue;
                }
                
                // CreateSet stores the new set at once, so a repeated id later in the same input
                // is just updated again.
                if (_sets.ContainsKey(setData.Id))
                {
                    removedSets.Remove(_sets[setData.Id]);
                }
                else
                {
                    newSets.Add(CreateSet(setData, parentAlbum));
                }

                // Valid in both branches because CreateSet has already stored the set, and a new
                // set is subscribed before its first configuration arrives.
                _sets[setData.Id].Update(setData);
            }
            if (newSets.Any() && SetsAdded != null)
            {
                SetsAdded(newSets);
            }
            if (removedSets.Any())
            {
                // ItemsRemoved fires with the removed sets' items before SetsRemoved fires.
                RemoveSets(removedSets);
                if (SetsRemoved != null)
                {
                    SetsRemoved(removedSets.Cast<ISet>());
                }
            }
        }

        private ISet CreateSet(ISetConfiguration data, IAlbum parentAlbum)
        {
            // RemoveSets detaches exactly these three handlers.
            var set = _createSet();
            set.ItemsAdded += HandleItemsAdded;
            set.ItemsRemoved += HandleItemsRemoved;
            set.Completed += HandleSetCompleted;
            _sets[data.Id] = set;
            return set;
        }

        private void HandleSetCompleted(IEnumerable<IReward> rewards)
        {
            if (SetCompleted != null)
            {
                SetCompleted(rewards);
            }
        }

        private void HandleSetsRemoved(IEnumerable<ISet> sets)
        {
            if (SetsRemoved != null)
            {
                SetsRemoved(sets);
            }
        }

        private void HandleSetsAdded(IEnumerable<ISet> sets)
        {
            if (SetsAdded != null)
            {
                SetsAdded(sets);
            }
        }

        private void HandleItemsRemoved(IEnumerable<IItem> items)
        {
            if (ItemsRemoved != null)
            {
                ItemsRemoved(items);
            }
        }

        private void HandleItemsAdded(IEnumerable<IItem> items)
        {
            if (ItemsAdded != null)
            {
                ItemsAdded(items);
            }
        }

        private void RemoveSets(IEnumerable<IMutableSet> sets)
        {
            var removedItems = new List<IItem>();
            foreach (var set in sets)
            {
                // Items are gathered before Dispose, while the set is still intact.
                removedItems.AddRange(set.Items);
                
                set.ItemsAdded -= HandleItemsAdded;
                set.ItemsRemoved -= HandleItemsRemoved;
                set.Completed -= HandleSetCompleted;
                _sets.Remove(set.Id);

                set.Dispose();
            }

            // Fires once with the combined list, even when that list is empty.
            HandleItemsRemoved(removedItems);
        }

        #region IEnumerable implementation

        public IEnumerator<ISet> GetEnumerator()
        {
            // A live view, so changing the dictionary during enumeration makes the Dictionary
            // enumerator throw.
            return _sets.Values.Cast<ISet>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    
        #endregion

        public void Dispose()
        {
            // Copied first because RemoveSets deletes from _sets while it loops.
            var sets = _sets.Values.ToList();
            RemoveSets(sets);
            if (SetsRemoved != null)
            {
                SetsRemoved(sets.Cast<ISet>());
            }
        }
    }
}
