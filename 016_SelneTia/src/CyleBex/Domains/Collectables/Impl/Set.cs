/*
 * Models one collectable set built from a server configuration: it holds the set's items, the
 * user's ownership state for each item and the set's reward state, and derives progress and
 * completion from them. Update(ISetConfiguration) must run with non-null data before any
 * configuration-backed property is read, because those properties read the stored configuration
 * directly. Items are built through CreateItem, which routes each item's status changes back to
 * this set so it can detect completion. Reward queries and reward events are forwarded to an
 * internal reward collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables.Collections;
using ISetConfiguration = SelneTia.CyleBex.Collectables.Model.ISetConfiguration;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
    internal class Set : IMutableSet
    {
        private ISetConfiguration _setConfiguration;
        /// <summary>
        /// Maps an item id to the item's position in enumeration order. IndexItems rebuilds it
        /// after each configuration update, and GetItemIndex reads it.
        /// </summary>
        private readonly IDictionary<int, int> _itemIndexLookup = new Dictionary<int, int>();

        private readonly ItemCollection _items;
        private readonly Func<int, IItemStatus> _getItemStatus;

        private readonly RewardCollection _rewardsCollection = new RewardCollection();

        public Set(Func<int, IItemStatus> getItemStatus)
        {
            _getItemStatus = getItemStatus;
            // The collection gets CreateItem as its way to turn an item id into an item, so each
            // item it builds reports status changes to this set.
            _items = new ItemCollection(CreateItem);
        }
        public event Action Updated;
        public event Action<IEnumerable<IReward>> Completed;

        public int Id
        {
            get { return _setConfiguration.Id; }
        }
        
        public int AssetId
        {
            get { return _setConfiguration.AssetId; }
        }

        public string Name
        {
            get { return _setConfiguration.Name; }
        }

        public string TooltipDescription
        {
            get { return _setConfiguration.TooltipDescription; }
        }

        public string CompletionMessage
        {
            get { return _setConfiguration.CompletionMessage; }
        }

        public IEnumerable<IItem> Items
        {
            get { return _items; }
        }

        public IEnumerable<IReward> Rewards
        {
            // Read from the stored configuration rather than from the reward collection that
            // answers the collected and uncollected queries.
            get { return _setConfiguration.Rewards; }
        }

        public bool HasNewItems
        {
            get { return Items.Any((item) => item.UserHasItem && !item.IsShown); }
        }

        public bool IsCompleted
        {
            // All returns true on an empty sequence, so a set with no items counts as completed.
            get { return Items.All((item) => item.UserHasItem); }
        }

        public bool HasUncollectedRewards
        {
            // Rewards marked Autocollect are left out, so this is true only when a reward still
            // needs a manual collect.
            get { return UncollectedRewards.Any((r) => !r.Autocollect); }
        }

        public float Progress
        {
            // The held count is cast to float before dividing by the total, e.g. 3 held of 4 gives
            // 0.75; with no items this is 0/0 and yields NaN.
            get { return (float) _items.Count((item) => item.UserHasItem)/_items.Count(); }
        }

        public int GetItemIndex(IItem item)
        {
            // Throws KeyNotFoundException for an id that no IndexItems pass has recorded.
            return _itemIndexLookup[item.Id];
        }

        private IMutableItem CreateItem(int itemId)
        {
            IItemStatus itemStatus = _getItemStatus.Invoke(itemId);
            var item = new Item(itemStatus);
            // This subscription is what lets the set raise Completed when an item's status
            // changes.
            item.StatusUpdated += OnItemStatusUpdated;
            return item;
        }

        private void OnItemStatusUpdated()
        {
            // Runs on every status change of any item, so Completed is raised each time such an
            // update arrives while all items are held, and it passes the configuration's rewards.
            if (_items.All((item) => item.UserHasItem))
            {
                if (Completed != null)
                {
                    Completed.Invoke(Rewards);
                }
            }
        }

        public event Action<IEnumerable<IItem>> ItemsAdded
        {
            // Handlers attach directly to the item collection's event, so the collection holds
            // them, not the set.
            add { _items.ItemsAdded += value; }
            remove { _items.ItemsAdded -= value; }
        }

        public event Action<IEnumerable<IItem>> ItemsRemoved
        {
            add { _items.ItemsRemoved += value; }
            remove { _items.ItemsRemoved -= value; }
        }

        public void Update(ISetConfiguration data)
        {
            // A null configuration is ignored: nothing changes and Updated is not raised.
            if (data == null)
            {
                return;
            }

            _setConfiguration = data;

            Update(data.Rewards);

            // Items change only when the configuration carries a list; with null the previous
            // items stay but are still reindexed.
            if (data.Items != null)
            {
                _items.Update(data.Items);
            }

            // Indexing runs after the item update and before Updated fires, so listeners that call
            // GetItemIndex see positions for the current items.
            IndexItems();

            if (Updated != null)
            {
                Updated();
            }
        }

        private void IndexItems()
        {
            int index = 0;
            // The captured counter advances once per item, e.g. ids 7, 3, 9 map to 0, 1, 2;
            // entries for ids seen before are overwritten.
            _items.ForEach((item) => { _itemIndexLookup[item.Id] = index++; });
        }

        public IEnumerable<IReward> UncollectedRewards
        {
            get { return _rewardsCollection.UncollectedRewards; }
        }

        public IEnumerable<IReward> CollectedRewards
        {
            get { return _rewardsCollection.CollectedRewards; }
        }

        public IEnumerable<IReward> UnlockedRewards
        {
            get { return _rewardsCollection.UnlockedRewards; }
        }

        public event Action<IEnumerable<IReward>> RewardsUnlocked
        {
            add { _rewardsCollection.RewardsUnlocked += value; }
            remove { _rewardsCollection.RewardsUnlocked -= value; }
        }

        public event Action RewardsUpdated
        {
            add { _rewardsCollection.RewardsUpdated += value; }
            remove { _rewardsCollection.RewardsUpdated -= value; }
        }

        public bool IsCollected(IReward reward)
        {
            return _rewardsCollection.IsCollected(reward);
        }

        public bool IsAvailableToCollect(IReward reward)
        {
            return _rewardsCollection.IsAvailableToCollect(reward);
        }

        public bool IsReceived(IReward reward)
        {
            return _rewardsCollection.IsReceived(reward);
        }

        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            return _rewardsCollection.GetUncollectedReward(reward);
        }

        public void Update(IEnumerable<IUncollectedReward> rewards)
        {
            _rewardsCollection.Update(rewards);
        }

        public void Update(IEnumerable<IReward> rewardTemplates)
        {
            _rewardsCollection.Update(rewardTemplates);
        }

        public void Collect(IEnumerable<IReward> rewards)
        {
            _rewardsCollection.Collect(rewards);
        }

        public IEnumerator<IItem> GetEnumerator()
        {
            // Each element is cast to IItem to produce the generic enumerator.
            return _items.Cast<IItem>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            // Doubled braces emit literal braces, and items are joined by a comma and a newline.
            return string.Format("[Set id: {0}]\n{{\n assetId: {1}\n items:\n{2}\n}}",
                Id, AssetId,
                string.Join(",\n", Items.Select((id) => id.ToString()).ToArray()));
        }
    }
}
