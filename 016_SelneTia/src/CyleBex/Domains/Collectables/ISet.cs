/*
 * Read-only view of one set: enumerable as its items and rewardable, it gives display text,
 * rewards, completion and new-item flags, and a float progress. It raises Completed with its
 * rewards and Updated on change, and GetItemIndex gives an item's position.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Domains.Collectables
{
    using SelneTia.CyleBex.DataContracts;

    public interface ISet : IEnumerable<IItem>, IRewardable, IDisposable
    {
        event Action Updated;
        event Action<IEnumerable<IReward>> Completed;

        int Id { get; }
        int AssetId { get; }
        string Name { get; }
        IEnumerable<IItem> Items { get; }
        string TooltipDescription { get; }
        string CompletionMessage { get; }
        IEnumerable<IReward> Rewards { get; }
        bool HasNewItems { get; }
        bool IsCompleted { get; }
        bool HasUncollectedRewards { get; }
        float Progress { get; }
        
        int GetItemIndex(IItem item);
    }
}
