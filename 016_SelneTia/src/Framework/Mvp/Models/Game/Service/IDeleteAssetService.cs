/*
 * Contract for removing a game zip asset's files: both copies together through a promise, or only
 * the unpacked copy or only the zip copy with no promise.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Mvp.Models.Game.Service
{
    public interface IDeleteAssetService : IModel
    {
        IPromise DeleteAsset(IGameZipAsset zip);
        void DeleteRawAsset(IGameZipAsset zip);
        void DeleteZipAsset(IGameZipAsset zip);
    }
}
