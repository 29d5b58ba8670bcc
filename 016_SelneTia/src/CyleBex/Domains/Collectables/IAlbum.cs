/*
 * Read-only view of one collectables album. It exposes the album's sets, box tiers, items, rewards
 * and trade prices, and three lifecycles: one for the album as a whole, one for collection and one
 * for trading. Holders subscribe to the change events instead of polling. Because the interface
 * extends IEnumerable of ISet, an album can be used directly in a foreach loop. It is also
 * IDisposable, so whoever owns an album disposes it when done.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Collectables
{

    public interface IAlbum : IEnumerable<ISet>, IRewardable, IDisposable
    {
        event Action Updated;

        event Action UnopenedBoxesUpdated;

        event Action TradeStatusUpdated;

        event Action ItemStatusesUpdated;

        /// <summary>
        /// Unlike the other, parameterless events, Completed passes its handlers the rewards as an
        /// enumerable.
        /// </summary>
        event Action<IEnumerable<IReward>> Completed;

        int Id { get; }

        int AssetId { get; }

        string Name { get; }

        ILifecycle Lifecycle { get; }

        ILifecycle CollectionLifeCycle { get; }

        ILifecycle TradeLifeCycle { get; }

        IEnumerable<ISet> Sets { get; }

        IEnumerable<IBoxTier> BoxTiers { get; }

        string CompletionMessage { get; }

        IEnumerable<IReward> Rewards { get; }

        IEnumerable<IBoxTierCount> UnopenedBoxes { get; }

        long DuplicatesBalance { get; }

        DateTime NextTradeTime { get; }

        IDictionary<int, long> BoxTierTradePrices { get; }

        IDictionary<int, long> BoxTierQualifyingBets { get; }

        long MinTradePrice { get; }

        long MaxTradePrice { get; }

        IEnumerable<IItem> AllItems { get; }

        bool HasNewItems { get; }

        bool IsComplete { get; }

        bool HasNewCompletedSet { get; }

        bool HasUncollectedRewards { get; }

        IEnumerable<IReward> AllRewards { get; }

        float AverageProgress { get; }

        float CompletedSetProgress { get; }

        bool IsTradeAvailable { get; }

        bool CanAffordTrade { get; }

    }
}
