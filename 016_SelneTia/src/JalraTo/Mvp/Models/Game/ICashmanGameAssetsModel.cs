/*
 * Additions to the game assets model: promise-based loading of common assets and removal of all
 * provider assets, plus synchronous calls to delete local game zips and to corrupt recovery data.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;

namespace SelneTia.JalraTo.Mvp.Models.Game
{
    public interface ICashmanGameAssetsModel : IGameAssetsModel
    {
        IPromise LoadCommonAsset();

        void ForceDeleteAllLocalGameZips();

        void CorruptRecoveryData();

        IPromise RemoveAllProviderAssets();
    }
}
