/*
 * Builds descriptors for game and provider zip assets and maps each asset name to local zip and
 * unpacked paths under the app's persistent data folder. It also loads the default common asset
 * and removes provider assets. The game model and the delete service are fetched from the model
 * container on each access, never cached. GetZipUrl, GetRawUrl and GetRawDirectoryUrl supply every
 * path that the descriptor builders write. Debug commands reuse the same descriptors to delete
 * downloaded game zips, or overwrite recovery files to test corrupt-data handling.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Game {
    public class CashmanGameAssetsModel :
        SelneTia.Framework.Mvp.Models.Game.Impl.GameAssetsModel,
        ICashmanGameAssetsModel
    {
        #region Constants

        /// <summary>
        /// Added to the asset name in GetZipUrl, so every local zip path ends in ".zip".
        /// </summary>
        private const string ZipExtension = ".zip";

        #endregion

        #region Properties

        protected ICashmanGameModel GameModel {
            get { return Get<ICashmanGameModel>(); }
        }

        private SelneTia.Framework.Mvp.Models.Game.Service.IDeleteAssetService DeleteAssetService
        {
            get { return Get<SelneTia.Framework.Mvp.Models.Game.Service.IDeleteAssetService>(); }
        }

        #endregion

        #region IGameAssetsModel

        public SelneTia.CyleBex.Core.Promises.IPromise LoadCommonAsset()
        {
            // The common asset and its loaded state come from IGameAssetsModel in the container,
            // not from members of this instance.
            var commonAsset = Get<SelneTia.Framework.Mvp.Models.Game.IGameAssetsModel>().DefaultCommonAsset;
            if (Get<SelneTia.Framework.Mvp.Models.Game.IGameAssetsModel>().IsLatestAssetLoaded(commonAsset))
            {
                // A promise that is dispatched before it is returned lets callers chain on it
                // exactly as they would on a real load.
                var promise = new SelneTia.CyleBex.Core.Promises.Promise();
                promise.Dispatch();
                return promise;
            }
            return Get<SelneTia.Framework.Mvp.Models.Game.IGameAssetsModel>().LoadAsset(commonAsset, true);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// For the name "gdk" this gives persistentDataPath/ZipFileLocation/gdk.zip.
        /// </summary>
        protected string GetZipUrl(string name) {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, SelneTia.Framework.Mvp.Models.Game.Impl.GameAssetsModel.ZipFileLocation);
            return Path.Combine(path, name + ZipExtension);
        }

        protected string GetRawUrl(SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType type, string name) {
            return Path.Combine(GetRawDirectoryUrl(type), name);
        }

        protected string GetRawDirectoryUrl(SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType type) {
            // Game assets unpack under GameFileLocation. Every other type, Provider included,
            // unpacks under ProviderFileLocation.
            if (type == SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType.Game) {
                return Path.Combine(UnityEngine.Application.persistentDataPath, SelneTia.Framework.Mvp.Models.Game.Impl.GameAssetsModel.GameFileLocation);
            } else {
                return Path.Combine(UnityEngine.Application.persistentDataPath, SelneTia.Framework.Mvp.Models.Game.Impl.GameAssetsModel.ProviderFileLocation);
            }
        }

        #endregion

        #region Debug Commands

        public void ForceDeleteAllLocalGameZips() {
            // A null entry logs a warning and returns, so no game after it in the list is deleted.
            var games = GameModel.GetAllGamesClone();
            for (int i = 0; i < games.Count; i++) {
                SelneTia.CyleBex.DataContracts.IGameConfiguration game = games[i];
                if (game == null) {
                    UnityEngine.Debug.LogWarning("Game argument cannot be null");
                    return;
                }

                // Each deletion starts without waiting for the previous one, and each logs its own
                // success or failure.
                DeleteAssetService.DeleteAsset(GetGameZipAsset(game))
                    .Then(() => {
                        UnityEngine.Debug.Log(string.Format("DeleteGameZip for {0} succss!", game.InternalName));
                    })
                    .Fail((exception => {
                        UnityEngine.Debug.Log(string.Format("DeleteGameZip for {0} failed! Exception: {1}", game.InternalName, exception.Message));
                    }));
            }
        }

        public virtual SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset GetGameZipAsset(SelneTia.CyleBex.DataContracts.IGameConfiguration game)
        {
            var zipAsset = new SelneTia.Framework.Mvp.Models.Game.Data.Impl.GameZipAsset();
            // The alias becomes the name, so the local zip path and the unpacked path are both
            // keyed by it.
            zipAsset.Name = global::GameConfigurationExtension.GetAlias(game);
            zipAsset.Signature = game.Asset.FileSignature;
            zipAsset.DownloadUrl = game.Asset.Url;
            zipAsset.LocalZipUrl = GetZipUrl(zipAsset.Name);
            zipAsset.LocalRawUrl = GetRawUrl(SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType.Game, zipAsset.Name);
            zipAsset.LocalRawDirectoryUrl = GetRawDirectoryUrl(SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType.Game);
            zipAsset.Type = SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType.Game;

            SelneTia.Framework.Mvp.Models.Game.Data.IGameTile gameTile;
            // ID is set only when a tile matches the game id. Otherwise it keeps the GameZipAsset
            // default and a warning is logged.
            if (GameModel.TryGetGameTileByGameId(game.GameId, out gameTile)) {
                zipAsset.ID = gameTile.TileId;
            } else {
                Log.Warn(this, "GameModel failed to locate GameTile for game {0} with id: {1}", game.DisplayName, game.GameId);
            }

            return zipAsset;
        }

        public void CorruptRecoveryData() {
            string recoveryDirectory = Path.Combine(UnityEngine.Application.persistentDataPath, SelneTia.Framework.Mvp.Models.Game.Impl.GameAssetsModel.RecoveryFileLocation);
            // Directory.GetFiles throws DirectoryNotFoundException if the recovery folder does not
            // exist. Each file is overwritten with fixed text, which makes its contents invalid
            // recovery data.
            string[] files = Directory.GetFiles(recoveryDirectory, "*.*");
            foreach (string f in files)
            {
                Log.Info(this, "GDK: Corrupting Recovery File (" + f + ")");
                File.WriteAllText(f, "Debug command has set this text to corrupt the recovery data");
            }
        }

        #endregion

        #region ICashmanGameAssetsModel

        public IEnumerable<SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset> GetZipAssets()
        {
            // Only common assets whose Provider equals DefaultCommonAssetProvider are kept. The
            // query is lazy, so it runs each time the result is enumerated.
            return CommonAssets.Where(arg => { return arg.Provider == DefaultCommonAssetProvider; }).Select(GetCommonZipAsset);
        }

        public virtual SelneTia.Framework.Mvp.Models.Game.Data.IGameZipAsset GetCommonZipAsset(SelneTia.CyleBex.DataContracts.ICommonAsset commonAsset)
        {
            var zipAsset = new SelneTia.Framework.Mvp.Models.Game.Data.Impl.GameZipAsset();
            // The provider string is the name, so provider zips and unpacked folders are keyed by
            // the provider rather than by a game alias.
            zipAsset.Name = commonAsset.Provider;
            zipAsset.Signature = commonAsset.FileSignature;
            zipAsset.DownloadUrl = commonAsset.Url;
            zipAsset.LocalZipUrl = GetZipUrl(zipAsset.Name);
            zipAsset.LocalRawUrl = GetRawUrl(SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType.Provider, zipAsset.Name);
            zipAsset.LocalRawDirectoryUrl = GetRawDirectoryUrl(SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType.Provider);
            zipAsset.Type = SelneTia.Framework.Mvp.Models.Game.Data.GameAssetType.Provider;
            return zipAsset;
        }

        public SelneTia.CyleBex.Core.Promises.IPromise RemoveAllProviderAssets()
        {
            var promise = new SelneTia.CyleBex.Core.Promises.Promise();
            // Only the first matching provider asset is removed. If none match, the returned
            // promise fails at once.
            var gdkZipAsset = GetZipAssets().FirstOrDefault();
            if (gdkZipAsset == null) {
                promise.ReportFail(new System.Exception("Fatal Error: Cannot find IGameZipAsset definition: gdk"));
            } else {
                DeleteAssetService.DeleteAsset(gdkZipAsset)
                    .Finally(promise.Dispatch);
            }
            return promise;
        }

        #endregion
    }
}
