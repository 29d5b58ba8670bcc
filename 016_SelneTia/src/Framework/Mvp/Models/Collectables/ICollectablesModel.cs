namespace SelneTia.Framework.Mvp.Models.Collectables
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Collectables.Model;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Domains.Collectables;

    public interface ICollectablesModel : IModel
    {
        /// <summary>
        /// False until the first collectables response arrives; the data below is empty until then.
        /// </summary>
        bool IsInitialCollectablesResponseReceived { get; }
         
        // This returns a combination of results from feature enabled request to Collectables&League
        // and if player has access to collectables season. If either is false, the client shouldn't request any more data, and instead ignore the feature
        BindableProperty<bool> IsFeatureEnabledForUser { get; }

        // This will return if the current state of the collectables model / season permits the feature to be accessed in the UI or not.
        // e.g. if collectables season has ended the feature might be still enabled, but now not accessible as it's in 'wind down' period
        BindableProperty<bool> IsFeatureAccessible { get; }

        /// <summary>
        /// Raised when a box is delivered by a server push.
        /// </summary>
        event Action<IBoxDeliveryFayePush> BoxDelivered;

        ISeason Season { get; }
        /// <summary>
        /// The season may have ended while the feature is still accessible, during the wind down
        /// period.
        /// </summary>
        bool HasSeasonEnded { get; }

        IEnumerable<IAlbum> Albums { get; }

        IPromise UpdateCollectables();

        IPromise GetBoxes(int albumId);
        IPromise<IOpenedBox> OpenBox(int albumId, int tierId);

        IPromise<IItemsStatusResponse> UpdateItems(int albumId, IEnumerable<int> itemIds);

        /// <summary>
        /// Gives up the value of duplicate items to get a box.
        /// </summary>
        IPromise<ITradeResultResponse> TradeDuplicatesValueForBox(int albumId);

        /// <summary>
        /// Returns false when nothing was found; the out value is then not to be used.
        /// </summary>
        bool TryGetBoxTier(int tierId, out IBoxTier boxTier);
        bool TryGetParentAlbum(ISet set, out IAlbum album);
        bool TryGetParentSet(IItem item, out ISet set);
        bool TryGetItem(int itemId, out IItem item);

        IPromise CollectSetRewards(ISet set);
        IPromise CollectAlbumRewards(IAlbum album);

        /// <summary>
        /// Removes the collectables asset bundles when they are no longer needed, for example after
        /// the season.
        /// </summary>
        void DeleteAssetBundlesIfRequired();
    }
}
