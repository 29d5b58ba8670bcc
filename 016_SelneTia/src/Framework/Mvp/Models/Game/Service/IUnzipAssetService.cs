/*
 * Contract for unpacking a downloaded game zip asset, with completion reported by promise.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Mvp.Models.Game.Service
{
    public interface IUnzipAssetService : IModel
    {
        IPromise UnzipAsset(IGameZipAsset zip);
    }
}
