/*
 * Loads the view configuration asset for a collectable set and hands it back through a promise of
 * its own. LoadConfiguration first checks, only while the application is playing, that the current
 * season is configured. It then finds the set's parent album through the collectables model and
 * builds an asset path from the season, album and set asset ids. Finally it forwards the asset
 * model's success or failure into the returned promise. Either early failure reports on the
 * promise and returns it without starting any load.
 */
using SelneTia.JalraTo.Collectables;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
	public class SetViewConfigurationLoader
	{
		private const string SetConfigurationAssetName = "SetConfiguration";

		private readonly IAssetModel _assetModel = null;
		private readonly ICollectablesModel _collectablesModel = null;

		/// <summary>
		/// Read from the collectables model on every access, so each call sees whatever season the
		/// model holds at that moment.
		/// </summary>
		private ISeason CurrentSeason { get { return _collectablesModel.Season; } }

		public SetViewConfigurationLoader(IAssetModel assetModel, ICollectablesModel collectablesModel)
		{
			_assetModel = assetModel;
			_collectablesModel = collectablesModel;
		}

		/// <summary>
		/// Returns the first bundle name for the set's data bundle, followed by a slash and the
		/// asset name; for a bundle name "b" the result is "b/SetConfiguration".
		/// </summary>
		private static string GetSetConfigurationPath(int currentSeasonAssetId, int albumAssetId, int setAssetId, string textureVariant)
		{
            // An empty texture variant is passed by LoadConfiguration, so only the season, album
            // and set ids pick the bundle.
            var assetBundlesMap = CollectablesAssetBundleReferenceUtil.GetBundleNameForSetBundleType(currentSeasonAssetId, albumAssetId, setAssetId,
                CollectablesAssetBundleReferenceUtil.SetAssetBundleType.Data, textureVariant);

            return assetBundlesMap[0] + "/" + SetConfigurationAssetName;
		}
        
		//--------------------------------------------------------------------------------------------------------------
		//===================================================|= PUBLIC
		//--------------------------------------------------------------------------------------------------------------

		public IPromise<ISetViewConfiguration> LoadConfiguration(ISet set, bool async = true, bool useCache = true)
		{
			var promise = new Promise<ISetViewConfiguration>();

			// Outside play mode the season check is skipped, so editor-time loads go straight to
			// the album lookup.
			if (Application.isPlaying && !CurrentSeason.IsConfigured) {
				promise.ReportFail(new System.Exception("No Current Active Season"));
				return promise;
			}

            IAlbum album;
            if (!_collectablesModel.TryGetParentAlbum(set, out album))
            {
                promise.ReportFail(new System.Exception("Failed to find album for set with id: " + set.Id));
                return promise;
            }

			var setAssetId = set.AssetId;
			var assetPath =
				GetSetConfigurationPath(CurrentSeason.AssetId, album.AssetId, setAssetId, string.Empty);

			// The asset model's promise is chained so its result or exception settles the promise
			// already returned to the caller.
			_assetModel.LoadAsset<SetViewConfiguration>(assetPath, async, useCache)
				.Then(promise.Dispatch)
				.Fail(promise.ReportFail);

			return promise;
		}
	}
}
