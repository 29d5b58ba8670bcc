 /*
  * Manages zipped game and provider packages under Unity's persistent data folder. It builds the
  * local paths for each package, decides whether a local copy is current, removes stale or partly
  * extracted copies and extracts zips on request. A load starts at LoadGameAsset or
  * LoadCommonAsset and goes into LoadAsset. LoadAsset first runs AttemptToDeleteAsset, then either
  * hands a missing zip to the subclass's DownloadAsset or calls AttemptToUnzipAsset, and every
  * result comes back as a promise. A package counts as current when the signature stored under its
  * name in the persistent store equals the configured signature, and as extracted when its
  * validator file exists.
  */
 using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Gdk.Errors;
using SelneTia.Framework.Mvp.Models.Gdk.Exceptions;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Integration.FileManagement;
using SelneTia.CyleBex.Integration.Device;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;


namespace SelneTia.Framework.Mvp.Models.Gdk
{
    public abstract class GdkAssetModel : Model
    {
		#region Constants

		/// <summary>
		/// IsOutOfSpace compares this against free space in whole megabytes, and extraction is
		/// refused below it.
		/// </summary>
		public const long MinimumFreeMBsOfSpace = 50;

        /// <summary>
        /// These folder names are relative to Application.persistentDataPath, and CreatePaths makes
        /// each one at init. Games and providers get separate extraction folders but share the
        /// packages folder for their zips.
        /// </summary>
        const string GameFileLocation = "games";
        const string ProviderFileLocation = "provider";
		const string RecoveryFileLocation = "recovery";
        const string ZipFileLocation = "packages";
        const string ZipExtension= ".zip";

		#endregion

		#region Local variables

		/// <summary>
		/// Set only in OnInitData. GetCommonProviderAsset enumerates the value with no null check,
		/// while IsProviderDownloadedAndUpToDate checks for null first.
		/// </summary>
		readonly MutableBindableProperty<List<ICommonAsset>> _commonAssets = new MutableBindableProperty<List<ICommonAsset>>();
        /// <summary>
        /// Both components are resolved from the locator on first property access and cached
        /// afterwards. The model properties below are looked up again on every access.
        /// </summary>
        DownloaderComponent _downloaderComponent;
        FileManagerComponent _fileManagerComponent;

		#endregion

		#region Constructors

		public GdkAssetModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
			:base(modelLocator, router, errorModel)
        {
        }

		#endregion

		#region Abstract

		/// <summary>
		/// LoadAsset calls this only when the zip file is absent and passes its unzip flag as the
		/// second argument. LoadAsset's own promise succeeds or fails with this one.
		/// </summary>
		protected abstract IPromise DownloadAsset(IGameZipAsset asset, bool tryIfEmbedded = true);

		#endregion

		#region Model implementation

		/// <summary>
		/// The folders are created before subscribing, so the top-level directories exist before
		/// any init data is handled.
		/// </summary>
		protected override void Init()
        {
            CreatePaths();
            Router.Subscribe<IInitData>(OnInitData);
        }

        protected override void Destroy()
        {
            Router.Unsubscribe<IInitData>(OnInitData);
        }

		#endregion
        
		#region Implementation

        private void CreatePaths()
        {
            CreatePath(ZipFileLocation);
            CreatePath(GameFileLocation);
            CreatePath(ProviderFileLocation);
			CreatePath(RecoveryFileLocation);
        }

        /// <summary>
        /// Directory.CreateDirectory also succeeds when the folder already exists, so the Exists
        /// check only skips a redundant call.
        /// </summary>
        private void CreatePath(string path)
        {
            string tempPath = Path.Combine(UnityEngine.Application.persistentDataPath, path);

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
        }

        /// <summary>
        /// The incoming sequence is copied into a new list, so later changes to the source
        /// collection do not alter CommonAssets. A null CommonAssets in the data makes the List
        /// constructor throw.
        /// </summary>
        void OnInitData(IInitData data)
        {
            _commonAssets.Value = new List<ICommonAsset>(data.CommonAssets);
        }

		#endregion

		#region Properties

		public BindableProperty<List<ICommonAsset>> CommonAssets { get { return _commonAssets; } }

        /// <summary>
        /// Looked up from the locator on every access rather than cached.
        /// </summary>
        protected PersistentStoreModel PersistentStoreModel  { get { return Locator.Get<PersistentStoreModel>(); } }
        protected DownloaderComponent DownloaderComponent
        {
            get
            {
                if (null == _downloaderComponent)
                {
                    _downloaderComponent = Locator.GetCoreTechComponent<DownloaderComponent>();
                }
                return _downloaderComponent;
            }
        }

        protected FileManagerComponent FileManagerComponent
        {
            get
            {
                if (null == _fileManagerComponent)
                {
                    _fileManagerComponent = Locator.GetCoreTechComponent<FileManagerComponent>();
                }
                return _fileManagerComponent;
            }
        }

        protected AnalyticsModel AnalyticsModel { get { return Locator.Get<AnalyticsModel>(); } }
        protected GameModel GameModel { get { return Locator.Get<GameModel>(); } }

		#endregion

		#region GDK Asset Management

		public virtual IPromise LoadGameAsset(IGameConfiguration game)
		{
			return LoadGameAsset(game, true);
		}

		/// <summary>
		/// Both null checks resolve at once with a failed promise instead of throwing, so callers
		/// handle configuration errors the same way as load failures.
		/// </summary>
		public virtual IPromise LoadGameAsset(IGameConfiguration game, bool unzip)
        {
            if (null == game)
            {
                Promise p = new Promise();
                p.ReportFail(new LoadingException(LoadingError.SelectGameFailed));
                return p;
            }
            if (null == game.Asset)
            {
                Promise p = new Promise();
                p.ReportFail(new LoadingException(LoadingError.GameNotConfiguredCorrectly));
                return p;
            }

            return LoadAsset(GetGameZipAsset(game), unzip);
        }

		/// <summary>
		/// A null argument becomes ProviderNotConfiguredCorrectly, and LoadCommonProviderAsset
		/// relies on this when no provider entry exists. Common assets are always extracted.
		/// </summary>
		public virtual IPromise LoadCommonAsset(ICommonAsset common)
        {
            if (null == common)
            {
                Promise p = new Promise();
                p.ReportFail(new LoadingException(LoadingError.ProviderNotConfiguredCorrectly));
                return p;
            }

            return LoadAsset(GetCommonZipAsset(common), true);
        }

        /// <summary>
        /// Example: if CommonAssets holds no entry with provider "gdk", GetCommonProviderAsset
        /// returns null and the promise fails with ProviderNotConfiguredCorrectly. If the list
        /// itself is null, the lookup throws instead.
        /// </summary>
        public virtual IPromise LoadCommonProviderAsset()
        {
            return LoadCommonAsset(GetCommonProviderAsset());
        }

        /// <summary>
        /// The alias names the zip file, the extraction folder and the persistent store key, so two
        /// games with one alias share all three. Example: alias "slots" gives packages/slots.zip
        /// and games/slots under persistentDataPath.
        /// </summary>
        public virtual IGameZipAsset GetGameZipAsset(IGameConfiguration game)
        {
            GameZipAsset asset = new GameZipAsset();
            asset.Name = game.GetAlias();
            asset.Signature = game.Asset.FileSignature;
            asset.DownloadUrl = game.Asset.Url;
            asset.LocalZipUrl = GetZipUrl(asset.Name);
            asset.LocalRawUrl = GetRawUrl(GdkAssetType.Game, asset.Name);
            asset.LocalRawDirectoryUrl = GetRawDirectoryUrl(GdkAssetType.Game);
            asset.Type = GdkAssetType.Game;
            asset.ID = game.GameId;

            return asset;
        }

        /// <summary>
        /// Provider packages get no ID. Their zips and store keys sit beside those of games, since
        /// both are keyed only by name.
        /// </summary>
        public virtual IGameZipAsset GetCommonZipAsset(ICommonAsset common)
        {
            GameZipAsset asset = new GameZipAsset();
            asset.Name = common.Provider;
            asset.Signature = common.FileSignature;
            asset.DownloadUrl = common.Url;
            asset.LocalZipUrl = GetZipUrl(asset.Name);
            asset.LocalRawUrl = GetRawUrl(GdkAssetType.Provider, asset.Name);
            asset.LocalRawDirectoryUrl = GetRawDirectoryUrl(GdkAssetType.Provider);
            asset.Type = GdkAssetType.Provider;

            return asset;
        }

        /// <summary>
        /// The extraction validator is not checked, so a game with a current zip but no extracted
        /// files still returns true.
        /// </summary>
        public virtual bool IsGameDownloadedAndUpToDate(IGameConfiguration game)
        {
            if (null == game || null == game.Asset)
            {
                return false;
            }

            IGameZipAsset asset = GetGameZipAsset(game);
            if (IsDownloaded(asset) && IsLatest(asset))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Unlike IsGameDownloadedAndUpToDate, this also requires the provider to be extracted. It
        /// returns false if no "gdk" common asset exists.
        /// </summary>
        public virtual bool IsProviderDownloadedAndUpToDate()
        {
            ICommonAsset common = null == CommonAssets.Value ? null : GetCommonProviderAsset();
            if (null == common)
            {
                return false;
            }
            IGameZipAsset asset = GetCommonZipAsset(common);
            if (IsDownloaded(asset) && IsLatest(asset) && IsUnzipped(asset))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first entry whose provider equals "gdk" under an ordinal, case-sensitive
        /// comparison. A null list throws when enumerated.
        /// </summary>
        public virtual ICommonAsset GetCommonProviderAsset()
        {
            List<ICommonAsset> commonAssets = CommonAssets.Value;
            foreach (ICommonAsset asset in commonAssets)
            {
                if ("gdk" == asset.Provider)
                {
                    return asset;
                }
            }

            return null;
        }

        /// <summary>
        /// Example: name "slots" gives persistentDataPath/packages/slots.zip.
        /// </summary>
        protected string GetZipUrl(string name)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, Path.Combine(ZipFileLocation, name + ZipExtension));
        }

        protected string GetRawUrl(GdkAssetType type, string name)
        {
            return Path.Combine(GetRawDirectoryUrl(type), name);
        }

        /// <summary>
        /// Any type other than Game, Provider included, maps to the provider folder.
        /// </summary>
        protected string GetRawDirectoryUrl(GdkAssetType type)
        {
            if (GdkAssetType.Game == type)
            {
                return Path.Combine(UnityEngine.Application.persistentDataPath, GameFileLocation);
            }
            else
            {
                return Path.Combine(UnityEngine.Application.persistentDataPath, ProviderFileLocation);
            }
        }		

        /// <summary>
        /// Ensures a loaded copy is current. Stale or half-extracted copies are removed first, then
        /// the zip is downloaded if it is absent. If the zip is present, it is unzipped only when
        /// requested. A failed unzip is reported through the returned promise.
        /// </summary>
        protected virtual IPromise LoadAsset(IGameZipAsset asset, bool unzip)
        {
            IPromise outcome = new Promise();

            // AttemptToDeleteAsset runs first so that a stale zip is removed and then seen as
            // missing below. Example: with stored signature A and configured signature B, the zip
            // and extracted files are deleted, IsDownloaded turns false, and DownloadAsset is
            // called.
            AttemptToDeleteAsset(asset).Then(Lambda(() =>
            {
                if (!IsDownloaded(asset))
                {
                    DownloadAsset(asset, unzip)
                    .Fail(e =>
                    {
                        outcome.ReportFail(e);
                    })
                    .Then(() =>
                    {
                        outcome.Dispatch();
                    });
                }
                else
                {
                    // When the zip exists and unzip is false, success is reported straight away,
                    // relying on AttemptToDeleteAsset having removed a stale copy.
                    if (unzip)
                    {
                        AttemptToUnzipAsset(asset)
                        .Fail(e =>
                        {
                            outcome.ReportFail(e);
                        })
                        .Then(() =>
                        {
                            outcome.Dispatch();
                        });
                    }
                    else
                    {
                        outcome.Dispatch();
                    }
                }
            }))
            .Fail(Lambda<Exception>(e =>
            {
                outcome.ReportFail(e);
            }));

            return outcome;
        }

        /// <summary>
        /// Deletes each game's zip and extracted folder and logs the outcome per game, and each
        /// attempt completes synchronously. A null entry logs a warning and returns, so the games
        /// after it are not processed.
        /// </summary>
        public void ForceDeleteAllLocalGameZips()
        {
            IList<IGameConfiguration>	games		= GameModel.GetAllGamesClone();
					        
				        
            foreach(IGameConfiguration	game in games)
            {
 		           if(null == game)
		                {
		                    UnityEngine.Debug.LogWarning("Game argument cannot be null");
				            return;
				        }

                // A game whose zip is missing fails here with FileNotFoundException, and its
                // extracted folder, if any, is left in place.
                AttemptForceDeleteOfAsset(GetGameZipAsset(game))
                    .Then(Lambda(()=>
                    {
                        UnityEngine.Debug.Log(string.Format("DeleteGameZip for {0} succss!", game.InternalName));
                    }))
                    .Fail((ex)=>
                    {
                        UnityEngine.Debug.Log(string.Format("DeleteGameZip for {0} failed! Exception: {1}", game.InternalName, ex.Message));
                    });
            }
        }

        /// <summary>
        ///   <para>checks to see if the file actually exists and then deletes the file and the extracted game folder</para>
        /// </summary>
        protected virtual IPromise AttemptForceDeleteOfAsset(IGameZipAsset asset)
        {
            IPromise outcome = new Promise();

            // Only the presence of the zip is checked; the signature does not matter here.
            if (IsDownloaded(asset))
            {
                DeleteZipAsset(asset);
                DeleteRawAsset(asset);
                outcome.Dispatch();
                
            }
            else
            {
                outcome.ReportFail(new FileNotFoundException("No file at path: " + asset.LocalZipUrl));
            }

            return outcome;
        }

        /// <summary>
        /// Always succeeds synchronously. A zip with a stale or missing stored signature is removed
        /// together with its extracted files. Separately, extracted files without a validator are
        /// removed, so a partial extraction is never reused. DeleteRawAsset may run twice, and its
        /// existence checks make the second call harmless.
        /// </summary>
        protected virtual IPromise AttemptToDeleteAsset(IGameZipAsset asset)
        {
            IPromise outcome = new Promise();

            if (IsDownloaded(asset))
            {
                if (!IsLatest(asset))
                {
                    DeleteZipAsset(asset);
                    DeleteRawAsset(asset);
                }
            }
            if (!IsUnzipped(asset))
            {
                DeleteRawAsset(asset);
            }

            outcome.Dispatch();

            return outcome;
        }

        protected virtual void DeleteZipAsset(IGameZipAsset asset)
        {
            if (File.Exists(asset.LocalZipUrl))
            {
                File.Delete(asset.LocalZipUrl);
            }
            // Removing the stored signature makes IsLatest return false for this name until a new
            // one is stored.
            PersistentStoreModel.RemoveKey(asset.Name);
        }

        /// <summary>
        /// Clears only this asset's extracted folder, when it exists, and removes its validator
        /// file, so the next load extracts it again. Other games and provider packages in the type
        /// folder are kept.
        /// </summary>
        protected virtual void DeleteRawAsset(IGameZipAsset asset)
        {
            if (File.Exists(asset.LocalRawValidatorUrl))
            {
                File.Delete(asset.LocalRawValidatorUrl);
            }

            // The folder itself stays; only its files and subfolders are removed.
            DirectoryInfo directoryInfo = new DirectoryInfo(asset.LocalRawUrl);
            if (!directoryInfo.Exists)
            {
                return;
            }

            foreach (FileInfo file in directoryInfo.GetFiles())
            {
                file.Delete();
            }

            foreach (DirectoryInfo subDirectory in directoryInfo.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        /// <summary>
        /// The created file stream is handed to the handler and not closed here. File.Create
        /// truncates an existing zip at that path.
        /// </summary>
        protected virtual DownloadHandlerStream GetDownloadHandler(IGameZipAsset asset)
        {
            //Download file to Device
            var fileStream = File.Create(asset.LocalZipUrl);
            DownloadHandlerStream downloadHandlerStream = new DownloadHandlerStream(fileStream);
            return downloadHandlerStream;
        }

        protected virtual IPromise AttemptToUnzipAsset(IGameZipAsset asset)
        {
            IPromise outcome = new Promise();

            // Any other state resolves as success with no work. That includes a missing or stale
            // zip and an already extracted one.
            if (IsDownloaded(asset) && IsLatest(asset) && !IsUnzipped(asset))
            {
                // Example: 52,428,799 free bytes is 49 MB after integer division, which is below
                // 50, so extraction is refused with DeviceStorageFull.
                if (IsOutOfSpace())
                {
                    outcome.ReportFail(new AssetException(GameAssetError.DeviceStorageFull));
                }
                else
                {
                    UnzipAsset(asset)
                        .Then(Lambda(() =>
                        {
                            
                            // The validator is written only after extraction succeeds. An
                            // interrupted extraction therefore leaves no validator, and the next
                            // AttemptToDeleteAsset clears the partial folder.
                            File.WriteAllText(asset.LocalRawValidatorUrl, "1");
                            
                            outcome.Dispatch();
                        }))
                        .Fail(Lambda<Exception>(exception =>
                        {
                            // Any extraction error is reported as CorruptedZip and the original
                            // exception is dropped. Deleting both copies and the stored signature
                            // makes the next load download again.
                            DeleteZipAsset(asset);
                            DeleteRawAsset(asset);
                            outcome.ReportFail(new AssetException(GameAssetError.CorruptedZip));
                        }));
                }
            }
            
            else
            {
                outcome.Dispatch();
            }

            return outcome;
        }

        protected virtual IPromise UnzipAsset(IGameZipAsset asset)
        {
            return FileManagerComponent.Extract(asset.LocalZipUrl, asset.LocalRawUrl);
        }

        protected virtual bool IsDownloaded(IGameZipAsset asset)
        {
            return File.Exists(asset.LocalZipUrl);
        }

        protected virtual bool IsUnzipped(IGameZipAsset asset)
        {
            return File.Exists(asset.LocalRawValidatorUrl);
        }

        /// <summary>
        /// A missing key counts as not latest. The comparison is ordinal and case-sensitive.
        /// </summary>
        protected virtual bool IsLatest(IGameZipAsset asset)
        {
            string value = string.Empty;
            if (!PersistentStoreModel.GetValueWithKey(asset.Name, out value))
            {
                return false;
            }
            
            return string.Equals(value, asset.Signature);
        }

        protected virtual bool IsOutOfSpace()
        {
            long freeMB = BytesToMegaBytes(DiskUsage.Instance.FreeSpace);
            return freeMB < MinimumFreeMBsOfSpace;
        }

        /// <summary>
        /// Integer division truncates, so 1,572,864 bytes become 1 MB.
        /// </summary>
        long BytesToMegaBytes(long value)
        {
            return value / 1024 / 1024;
        }

		/// <summary>
		/// Only builds the path. The folder itself is created by CreatePaths during Init, and
		/// Directory.GetFiles throws if it is missing.
		/// </summary>
		public virtual string GameRecoveryDataLocation
		{
			get 
			{
				var path = Path.Combine(UnityEngine.Application.persistentDataPath,RecoveryFileLocation);

				return path;
			}
		}

		/// <summary>
		/// Matches by substring on each full file path and needs both the alias and the variation.
		/// Example: alias "slots" and variation "v2" match recovery/slots_v2.dat but not
		/// slots_v1.dat. A null variation makes Contains throw.
		/// </summary>
		public void ClearRecoveryData(IGameConfiguration game)
		{
			var recoveryFiles = Directory.GetFiles(GameRecoveryDataLocation, "*.*");

			foreach(var file in recoveryFiles)
			{
				if(file.Contains(game.GetAlias()) && file.Contains(game.Variation))
				{
					Log.Info(this, "GDK: Deleting Recovery File (" +file+ ")");
					File.Delete(file);
				}
			}	
		}

		/// <summary>
		/// Overwrites every file in the recovery folder with fixed text, for all games, and leaves
		/// the files in place.
		/// </summary>
		public void CorruptRecoveryData()
		{
			var recoveryFiles = Directory.GetFiles(GameRecoveryDataLocation, "*.*");

			foreach(var file in recoveryFiles)
			{
				Log.Info(this, "GDK: Corrupting Recovery File (" +file+ ")");
				File.WriteAllText(file, "Debug command has set this text to corrupt the recovery data");
			}
		}

		#endregion
    }
}
