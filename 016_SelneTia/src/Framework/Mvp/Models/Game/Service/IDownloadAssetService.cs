/*
 * Contract for downloading one game zip asset, with completion reported through the returned
 * promise.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Mvp.Models.Game.Service
{
    public interface IDownloadAssetService : IModel
    {
        IPromise DownloadAsset(IGameZipAsset zip);
    }
}
