/*
 * GdkAssetModel subclass that chooses where a game zip comes from. An embedded database, read at
 * Init, maps a platform and asset signature to a file bundled under streaming assets. A matching
 * file is read through WWW and written to the asset's local zip path; otherwise the
 * DownloaderModel fetches the zip from its CDN url. Either way, success is reported only after the
 * asset's name and signature are saved in the persistent store, and analytics events are logged by
 * asset type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Assets.Mapper;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models
{
    public class CashmanGdkAssetsModel : GdkAssetModel
    {
		private const string GDKStreamingFolder = "GDK";

        public CashmanGdkAssetsModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel) 
		{ }

		private EmbeddedGDKInfoDatabase _embeddedGDKInfoDatabase;
        protected override void Init()
        {
            // A scheduler coroutine reads the config file; it is submitted before base.Init runs.
            _embeddedGDKInfoDatabase = new EmbeddedGDKInfoDatabase(); 
            Scheduler.Instance.SubmitCoroutine(_embeddedGDKInfoDatabase.ReadConfigFile());

            base.Init();
        }

		private string GetCurrentPlatform()
		{
			// Any platform other than Android or iPhone yields an empty string, so the folder
			// becomes "GDK/" and the database lookup uses an empty platform.
			string currentPlatform = string.Empty;

			if (UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				currentPlatform = "Android";
			}
			else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
			{
				currentPlatform = "IOS";
			}

			return currentPlatform;
		}

		private string GetCurrentPlatformFolder()
		{
			string currentPlatform = "GDK/" + GetCurrentPlatform();

			return currentPlatform;
		}

		private bool IsAssetInStreamingFolder(IGameZipAsset asset, out string filename)
		{
			// filename stays empty whenever this returns false.
			filename = string.Empty;
			var info = GetAssetInfoFromStreamingFolder(asset);

			if (info == null || string.IsNullOrEmpty(info.LocalFileName))
			{
				return false;
			}

			filename = info.LocalFileName;
			return true;
		}

		/// <summary>
		/// A package bundled under the streaming folder is copied from there when tryIfEmbedded
		/// is set; any other package is downloaded from its CDN url.
		/// </summary>
		protected override IPromise DownloadAsset(IGameZipAsset asset, bool tryIfEmbedded = true)
		{
			IPromise outcome = new Promise();
			string filename;

			// With tryIfEmbedded false the embedded copy is skipped even when one exists.
			if (tryIfEmbedded && IsAssetInStreamingFolder(asset, out filename))
			{
				// On Android with LocalFileName "a.zip" this gives
				// streamingAssetsPath/GDK/Android/a.zip.
				string url = Path.Combine(Path.Combine(UnityEngine.Application.streamingAssetsPath, GetCurrentPlatformFolder()), filename);
				DownloadAssetFromStreamingFolder(url, asset, outcome);
			}
			else
			{
				DownloadAssetFromCDN(asset.DownloadUrl, asset, outcome);
			}

			return outcome;
		}

		private EmbeddedGDKInfoDatabase.GDKAssetInfoData GetAssetInfoFromStreamingFolder(IGameZipAsset asset)
		{
			return _embeddedGDKInfoDatabase.GetAssetInfoBySignature(GetCurrentPlatform(), asset.Signature);
		}

		private IEnumerator DownloadFromResource(string url, Promise<byte[]> promise)
        {
			if (!url.Contains("://"))
			{
				url = "file://" + url;
			}
			var www = new WWW(url);

			if (www == null)
			{
				promise.ReportFail(new Exception("File not found " + url));
				yield break;
			}

			yield return www;

			// Either an error text or missing bytes fails the promise.
			if (string.IsNullOrEmpty(www.error) == false || www.bytes == null)
			{
				promise.ReportFail(new Exception(www.error));
				yield break;
			}

			promise.Dispatch(www.bytes);
		}

		private void DownloadAssetFromStreamingFolder(string url, IGameZipAsset asset, IPromise outcome)
		{
			var promise = new Promise<byte[]>();
			Scheduler.Instance.SubmitCoroutine(DownloadFromResource(url, promise));

			promise.Then(Lambda<byte[]>((bytes) =>
			{
				// The bundled bytes overwrite any file already at LocalZipUrl.
				File.WriteAllBytes(asset.LocalZipUrl, bytes);

				// A false return from the store turns an otherwise complete copy into a
				// GameNotConfiguredCorrectly failure.
				if (PersistentStoreModel.AddOrUpdateKeyAndValue(asset.Name, asset.Signature))
				{
					LogAssetLoadComplete(asset);
                    // Progress reaches 1 before the promise is dispatched.
                    outcome.ReportProgress(1);
					outcome.Dispatch();
				}
				else
				{
					LogAssetLoadFailed(asset, "asset.Name or asset.Signature must not be null");
					outcome.ReportFail(new LoadingException(LoadingError.GameNotConfiguredCorrectly));
				}
			})).Fail(Lambda<Exception>(ex =>
			{
				// This path logs neither a start nor a failure event, and leaves the persistent
				// store untouched on error.
				outcome.ReportFail(ex);
			}));
		}

		private void LogAssetLoadStarted(IGameZipAsset asset)
		{
			// Only Game and Provider assets are logged; this helper and the two below ignore any
			// other type.
			switch (asset.Type)
			{
				case GdkAssetType.Game: AnalyticsModel.LogAssetsGameStarted(asset.ID); break;
				case GdkAssetType.Provider: AnalyticsModel.LogAssetsCommonStarted(); break;
			}
		}

		private void LogAssetLoadFailed(IGameZipAsset asset, string error)
		{
			switch (asset.Type)
			{
				case GdkAssetType.Game: AnalyticsModel.LogAssetsGameFailed(asset.ID); break;
				case GdkAssetType.Provider: AnalyticsModel.LogAssetsCommonFailed(error); break;
			}
		}

		private void LogAssetLoadComplete(IGameZipAsset asset)
		{
			switch (asset.Type)
			{
				case GdkAssetType.Game: AnalyticsModel.LogAssetsGameCompleted(asset.ID); break;
				case GdkAssetType.Provider: AnalyticsModel.LogAssetsCommonCompleted(); break;
			}
		}

        private void DownloadAssetFromCDN(string url, IGameZipAsset asset, IPromise outcome)
		{
			LogAssetLoadStarted(asset);

			// DownloadStreamingOpen is given LocalZipUrl as its destination, and its result data
			// is not used.
			Locator.Get<DownloaderModel>()
                .DownloadStreamingOpen(url, asset.LocalZipUrl)
			    .Then((data) =>
				{
					if (PersistentStoreModel.AddOrUpdateKeyAndValue(asset.Name, asset.Signature))
					{
						LogAssetLoadComplete(asset);
						outcome.ReportProgress(1);
						outcome.Dispatch();
					}
					else
					{
						LogAssetLoadFailed(asset, "asset.Name or asset.Signature must not be null");
						outcome.ReportFail(new LoadingException(LoadingError.GameNotConfiguredCorrectly));
					}
				})
			    .Fail(ex =>
				{
					LogAssetLoadFailed(asset, ex.Message);
					// On failure the asset's stored key is removed, so no signature remains
					// recorded for a zip that did not finish.
					PersistentStoreModel.RemoveKey(asset.Name);
					outcome.ReportFail(ex);
				});
		}
    }
}
