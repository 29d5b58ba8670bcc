namespace SelneTia.CyleBex.Integration.Collectables
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Collectables.Model;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Domains.Collectables;
    using ISeason = SelneTia.CyleBex.Domains.Collectables.ISeason;

    // Should throw exeptions if particular data is missing (e.g. validate player's progress in the season and set being requested etc)
    public interface ICollectablesService : IEnumerable<IAlbum>, IRewardable
    {
        /// <summary>
        /// Season the albums belong to; per the note above, data for a season or set the player has
        /// no progress in should raise an exception rather than be returned empty.
        /// </summary>
        ISeason Season { get; }

        IEnumerable<IAlbum> Albums { get; }

        /// <summary>
        /// Rewards not tied to any album shown here, kept so they can still be passed to
        /// CollectReward or CollectRewards.
        /// </summary>
        IEnumerable<IReward> OrphanedRewards { get; }

        event Action Reset; //fires it all the classes pointed to the 'old' data (e.g. all models) need to reset their data items (similar to ICoreTechModel.Destroy())
        event Action Updated; // a final event signalling to view that any data has been updated

        /// <summary>
        /// Raised with only the box tiers that were newly added, not the full list of tiers.
        /// </summary>
        event Action<IEnumerable<IBoxTier>> BoxesTiersAdded;

        // Initial data load (expensive call, possibly over the network)
        // Can only be done by a service after it has been initialized and the player has the access to the service
        // The data should be cached (with extra overrides for refreshing)
        // Full call would require contacting Collectables and DataAccumulation services
        IPromise GetCollectables();

        /// <summary>
        /// Both ids must refer to data already loaded by GetCollectables.
        /// </summary>
        IPromise<IOpenedBox> OpenBox(int albumId, int tierId);

        IPromise GetBoxes(int albumId);

        IPromise<IItemsStatusResponse> UpdateItems(int albumId, IEnumerable<int> itemIds);

        IPromise<ITradeResultResponse> Trade(int albumId);

        IPromise CollectReward(IReward reward);

        IPromise CollectRewards(IEnumerable<IReward> rewards);
        
        /// <summary>
        /// Reloads rewards the player has earned but not yet collected, without fetching the whole
        /// collectables data again.
        /// </summary>
        IPromise RefreshUncollectedRewards();
    }
}
