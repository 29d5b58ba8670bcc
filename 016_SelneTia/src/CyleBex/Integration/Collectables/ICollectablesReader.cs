/*
 * Public read view of collectables: enumerable as albums and rewardable, it gives the season,
 * albums, box tiers and orphaned rewards. Its events cover reset, updates, added and removed
 * albums and box tiers, album or set completion, and opened boxes.
 * UnrecognisedBoxTierIdEncountered carries two ints.
 */
namespace SelneTia.CyleBex.Integration.Collectables
{
    using System;
    using System.Collections.Generic;
    using Domains.Collectables;
    using DataContracts;
    using ISeason = Domains.Collectables.ISeason;

    public interface ICollectablesReader : IEnumerable<IAlbum>, IRewardable
    {
        event Action Reset;
        event Action<int, int> UnrecognisedBoxTierIdEncountered;
        event Action<IEnumerable<IReward>> AlbumOrSetCompleted;

        ISeason Season { get; }
        IEnumerable<IAlbum> Albums { get; }
        IEnumerable<IReward> OrphanedRewards { get; }
        IEnumerable<IBoxTier> BoxTiers { get; }

        event Action Updated;
        event Action<IEnumerable<IAlbum>> AlbumsRemoved;
        event Action<IEnumerable<IAlbum>> AlbumsAdded;
        event Action<IEnumerable<IBoxTier>> BoxTiersAdded;
        event Action<IEnumerable<IBoxTier>> BoxTiersRemoved;

        event Action<IOpenedBox> BoxOpened;
    }
}
