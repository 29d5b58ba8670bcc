using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Collectables.Albums;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    /// <summary>
    /// Loads the Album View Configuration
    /// </summary>
    public class AlbumViewConfigurationLoader
    {
        private const string AlbumConfigurationAssetName = "AlbumConfiguration";
        private readonly IAssetModel _assetModel;
        private readonly ICollectablesModel _collectablesModel;

        public AlbumViewConfigurationLoader(IAssetModel assetModel, ICollectablesModel collectablesModel)
        {
            _assetModel = assetModel;
            _collectablesModel = collectablesModel;
        }

        private ISeason CurrentSeason => _collectablesModel.Season;
        
        /// <summary>
        /// Gets the path to the asset configuration base on the current season and album
        /// </summary>
        /// <param name="seasonAssetId">The current season</param>
        /// <param name="albumAssetId">The album</param>
        /// <returns>The full path to the configuration</returns>
        private static string GetAlbumConfigurationAssetPath(int seasonAssetId, int albumAssetId)
        {
            // The path is the album's bundle configuration folder followed by
            // "/AlbumConfiguration".
            return $"{CollectablesAssetBundleReferenceUtil.GetBundleConfigurationForAlbumBundle(seasonAssetId, albumAssetId)}/{AlbumConfigurationAssetName}";
        }

        /// <summary>
        /// Loads the configuration for an album and returns it as a promise that can alter its state at any moment
        /// </summary>
        /// <param name="album">The configuration for the album</param>
        /// <param name="async">A flag to indicate if the operation should be sync or async</param>
        /// <param name="useCache">A flag to indicate if the operation should look for a cache version if the loaded version is already cached</param>
        /// <returns>A promise that is fulfilled when the resource is loaded</returns>
        public IPromise<IAlbumViewConfiguration> LoadConfiguration(IAlbum album, bool @async = true,
            bool useCache = true)
        {
            // Caveat: you should only call this when there is an active season.
            var promiseToLoadAlbum = new Promise<IAlbumViewConfiguration>();

            // The season check runs only in play mode; in the editor outside play, loading goes
            // ahead even without a configured season.
            if (Application.isPlaying && !CurrentSeason.IsConfigured)
            {
                // Fails through the returned promise rather than throwing, so callers deal with it
                // in Fail.
                promiseToLoadAlbum.ReportFail(new System.Exception("No Current Active Season"));
                return promiseToLoadAlbum;
            }
                
            int albumAssetId = album.AssetId;
            string assetPath = GetAlbumConfigurationAssetPath(CurrentSeason.AssetId, albumAssetId);

            // The inner promise is relayed into the one already returned, so success and failure
            // both reach the caller.
            _assetModel.LoadAsset<AlbumViewConfiguration>(assetPath, @async, useCache)
                .Then(promiseToLoadAlbum.Dispatch)
                .Fail(promiseToLoadAlbum.ReportFail);

            return promiseToLoadAlbum;
        }
    }
}
