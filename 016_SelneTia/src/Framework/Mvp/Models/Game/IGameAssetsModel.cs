/*
 * Contract for a model that maps games and common assets to zip assets, tells whether the newest
 * version is already loaded, and loads assets as promises. Each LoadAsset overload unzips by
 * default unless unzip is passed as false.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Mvp.Models.Game
{
    public interface IGameAssetsModel : IModel
    {
        List<ICommonAsset> CommonAssets { get; }

        ICommonAsset DefaultCommonAsset { get; }

        IGameZipAsset GetZipAsset(IGameConfiguration game);
        IGameZipAsset GetZipAsset(ICommonAsset common);

        bool IsLatestAssetLoaded(IGameConfiguration game);
        bool IsLatestAssetLoaded(ICommonAsset common);

        IPromise LoadAsset(IGameConfiguration game, bool unzip = true);
        IPromise LoadAsset(ICommonAsset common, bool unzip = true);
        IPromise LoadAsset(IGameZipAsset zip, bool unzip = true);
    }
}
