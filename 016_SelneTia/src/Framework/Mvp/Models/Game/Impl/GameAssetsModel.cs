using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SelneTia.CyleBex;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Promises;
using SelneTia.Framework.Promises.Impl;
using SelneTia.Framework.Mvp.Models.Game.Adapters;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Game.Service;
using SelneTia.Framework.Mvp.Models.PersistentStore;

namespace SelneTia.Framework.Mvp.Models.Game.Impl
{
    /// <summary>
    /// Game assets model.
    /// </summary>
    public class GameAssetsModel: Model, IGameAssetsModel
    {
        /// <summary>
        /// Provider name that marks the preferred default common asset.
        /// </summary>
        public const string DefaultCommonAssetProvider = "gdk";

        /// <summary>
        /// Folder names under the persistent data path, created by InitializeDirectoryStructure.
        /// </summary>
        public const string RecoveryFileLocation = "recovery";
        public const string GameFileLocation = "games";
        public const string ProviderFileLocation = "provider";
        public const string ZipFileLocation = "packages";

        public GameAssetsModel() {}

        #region Model
        protected override void Initialize()
        {
            CoreTechContext.Router.Subscribe<IInitData>( OnInitData );
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<IInitData>( OnInitData );
        }
        #endregion Model

        #region IGameAssetsModel
        protected bool DirectoriesAreInitialized { get; private set; }

        /// <summary>
        /// Initializes the directories.
        /// </summary>
        /// <returns>A promise for the directory setup.</returns>
        public IPromise InitializeDirectoryStructure()
        {
            IPromise promise = new Promise();

            // Fails the promise with DeviceStorageFull and creates no folders while storage is
            // full.
            if( DiskUtility.Instance.IsOutOfSpace )
            {
                promise.ReportFail( new AssetException( GameAssetError.DeviceStorageFull ) );
            }
            else
            {
                CreatePath( RecoveryFileLocation );
                CreatePath( GameFileLocation );
                CreatePath( ProviderFileLocation );
                CreatePath( ZipFileLocation );

                // Set only on success, so LoadAsset retries the folder setup after a storage
                // failure.
                DirectoriesAreInitialized = true;
                promise.Dispatch();
            }

            return promise;
        }

        /// <summary>
        /// Deletes the asset.
        /// </summary>
        /// <returns>The asset.</returns>
        private IPromise TryDeleteAsset( IGameZipAsset zip )
        {
            Log.Info( this, "TryDeleteAsset" );
            var promise = Get<IDeleteAssetService>().DeleteAsset( zip );
            return promise;
        }

        /// <summary>
        /// Downloads the asset.
        /// </summary>
        /// <returns>The asset.</returns>
        private IPromise TryDownloadAsset( IGameZipAsset zip )
        {
            Log.Info( this, "TryDownloadAsset" );
            var promise = Get<IDownloadAssetService>().DownloadAsset( zip );
            return promise;
        }

        /// <summary>
        /// Unzips the asset.
        /// </summary>
        /// <returns>The asset.</returns>
        private IPromise TryUnzipAsset( IGameZipAsset zip )
        {
            Log.Info( this, "TryUnzipAsset" );
            var promise = Get<IUnzipAssetService>().UnzipAsset( zip );

            // Marks success with a validator file, and on failure deletes the zip and raw files so
            // that a half-unzipped package is never taken as loaded.
            promise.Then( () =>
            {
                OnUnzipAssetComplete( zip );
            } ).Fail( exception =>
            {
                OnUnzipAssetFailed( zip );
            });

            return promise;
        }
        #endregion IGameAssetsModel
        #region IGameAssetsModel
        public List<ICommonAsset> CommonAssets{ get; private set; }
        public ICommonAsset DefaultCommonAsset{ get; private set; }

        public IGameZipAsset GetZipAsset( IGameConfiguration game )
        {
            return ZipAdapter.Adapt( game );
        }

        public IGameZipAsset GetZipAsset( ICommonAsset common )
        {
            return ZipAdapter.Adapt( common );
        }

        /// <summary>
        /// Common assets must also be unzipped; game assets only need to be downloaded and current.
        /// </summary>
        public bool IsLatestAssetLoaded( ICommonAsset common )
        {
            IGameZipAsset zip = GetZipAsset( common );
            return IsDownloaded( zip ) && IsLatest( zip ) && IsUnzipped( zip );
        }

        public virtual bool IsLatestAssetLoaded( IGameConfiguration game )
        {
            if ( !IsGameConfiguredCorrectly(game) )
            {
                return false;
            }

            IGameZipAsset zip = GetZipAsset( game );
            return IsDownloaded( zip ) && IsLatest( zip );
        }

        public virtual IPromise LoadAsset( IGameConfiguration game, bool unzip = true )
        {
            if ( IsGameConfiguredCorrectly(game) )
            {
                return LoadAsset( GetZipAsset( game ), unzip );
            }

            var promise = new Promise();
            promise.ReportFail( new LoadingException( LoadingError.GameNotConfiguredCorrectly ) );

            return promise;
        }

        public virtual IPromise LoadAsset( ICommonAsset common, bool unzip = true )
        {
            return LoadAsset( GetZipAsset( common ), unzip );
        }

        public virtual IPromise LoadAsset( IGameZipAsset zip, bool unzip = true )
        {
            // Order matters: folders first, only if not yet made, then delete the old copy,
            // download, and unzip only when asked. The folder check is read when the chain is
            // built.
            IPromiseChain chain = new Promises.Impl.PromiseChain()
                .Chain( InitializeDirectoryStructure, !DirectoriesAreInitialized )
                .Chain( () => TryDeleteAsset( zip ) )
                .Chain( () => TryDownloadAsset( zip ) )
                .Chain( () => TryUnzipAsset( zip ), unzip );

            return chain.Do();
        }
        #endregion GameAssetsModel
        #region Protected
        private void CreatePath( string path )
        {
            var directoryPath = System.IO.Path.Combine( UnityEngine.Application.persistentDataPath, path );
            if( !Directory.Exists( directoryPath ) )
            {
                Directory.CreateDirectory( directoryPath );
            }
        }

        /// <summary>
        /// Handles the init data.
        /// </summary>
        /// <param name="data">Data.</param>
        private void OnInitData( IInitData data )
        {
            // Obsolete packages are deleted before the default asset is picked, using the game
            // list from IGameModel at that moment.
            CommonAssets = new List<ICommonAsset>( data.CommonAssets );
            DeleteObsoleteAssets();
            InitializeDefaultCommonAsset();
        }

        /// <summary>
        /// Deletes the obsolete assets.
        /// </summary>
        private void DeleteObsoleteAssets()
        {
            string zipPath = System.IO.Path.Combine( UnityEngine.Application.persistentDataPath, ZipFileLocation );
            // Nothing to clean up when the packages folder has never been created.
            if( !Directory.Exists( zipPath ) )
            {
                return;
            }

            string[] serverGames = Get<IGameModel>().Games.Select( GameConfigurationExtension.GetAlias ).ToArray();
            DirectoryInfo root = new DirectoryInfo( zipPath );
            var assetsToDelete = root.GetFiles()
                .Where( IsZippedGameAsset )
                .Where( asset => !serverGames.Contains(
                    asset.Name.Substring( 0, asset.Name.Length - asset.Extension.Length ) ) );

            foreach( var assetToDelete in assetsToDelete )
            {
                assetToDelete.Delete();
            }
        }

        /// <summary>
        /// Determines whether a file is a zipped game asset.
        /// </summary>
        /// <returns><c>true</c> if this instance is zipped game asset the specified asset; otherwise, <c>false</c>.</returns>
        /// <param name="asset">Asset.</param>
        private bool IsZippedGameAsset( FileInfo asset )
        {
            var isZip = asset.Extension.Equals( ".zip" );
            // The shared "gdk.zip" package is never deleted here.
            var isGdk = asset.Name.Equals( "gdk.zip" );
            return isZip && !isGdk;
        }
        #endregion Protected
        #region Private
        /// <summary>
        /// Finds the default common asset and sets it.
        /// </summary>
        private void InitializeDefaultCommonAsset()
        {
            foreach( ICommonAsset common in CommonAssets )
            {
                if( DefaultCommonAssetProvider == common.Provider )
                {
                    DefaultCommonAsset = common;
                    return;
                }
            }

            // Falls back to the first common asset, or null when the list is empty.
            DefaultCommonAsset = CommonAssets.FirstOrDefault();
        }

        /// <summary>
        /// Called when unzip asset completes successfully, writes a validator file marking the asset as unzipped
        /// </summary>
        private void OnUnzipAssetComplete( IGameZipAsset zip )
        {
            // The file content does not matter; only its presence is checked by IsUnzipped.
            File.WriteAllText( zip.LocalRawValidatorUrl, "1" );
        }

        /// <summary>
        /// Deletes the zip and raw files when unzipping fails.
        /// </summary>
        /// <param name="zip">Zip.</param>
        private void OnUnzipAssetFailed( IGameZipAsset zip )
        {
            Get<IDeleteAssetService>().DeleteZipAsset( zip );
            Get<IDeleteAssetService>().DeleteRawAsset( zip );
        }

        /// <summary>
        /// Are the game's server values loaded, else we can't use them
        /// </summary>
        private bool IsGameConfiguredCorrectly( IGameConfiguration game )
        {
            return game != null && game.Asset != null;
        }

        /// <summary>
        /// Determines whether the file has downloaded.
        /// </summary>
        /// <returns><c>true</c> if this instance is downloaded the specified asset; otherwise, <c>false</c>.</returns>
        /// <param name="asset">Asset.</param>
        private bool IsDownloaded( IGameZipAsset asset )
        {
            return File.Exists( asset.LocalZipUrl );
        }

        /// <summary>
        /// Determines whether the file has been unzipped.
        /// </summary>
        /// <returns><c>true</c> if this instance is unzipped the specified asset; otherwise, <c>false</c>.</returns>
        /// <param name="asset">Asset.</param>
        private bool IsUnzipped( IGameZipAsset asset )
        {
            return File.Exists( asset.LocalRawValidatorUrl );
        }

        /// <summary>
        /// Determines whether the file has downloaded the latest file.
        /// </summary>
        /// <returns><c>true</c> if this instance is latest the specified asset; otherwise, <c>false</c>.</returns>
        /// <param name="asset">Asset.</param>
        private bool IsLatest( IGameZipAsset asset )
        {
            string value = string.Empty;
            // An asset with no stored signature counts as not current.
            if( !Get<IPersistentStoreModel>().GetValueWithKey( asset.Name, out value ) )
            {
                return false;
            }

            return string.Equals( value, asset.Signature );
        }
        #endregion Private
    }
}
