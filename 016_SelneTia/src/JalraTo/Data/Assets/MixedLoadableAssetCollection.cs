/*
 * Loads a mixed set of bundle assets in two separate passes: sprite paths are loaded typed as
 * Sprite, and all other paths are loaded without a type argument. Each pass reports into its own
 * process of the group passed to AddLoadOperations, so a failure in one is reported to its own
 * outcome.
 */
using SelneTia.JalraTo.Data.Collectables;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Data.Assets
{
    public sealed class MixedLoadableAssetCollection :
        CustomLoadableAssetCollection<UnityEngine.Object>
    {
        /// <summary>
        /// Kept as the mixed interface so AddLoadOperations can read the separate sprite and other
        /// path lists.
        /// </summary>
        private readonly IMixedAssetUrlCollection _mixedAssetUrlCollection;

        public MixedLoadableAssetCollection(
            IAssetModel assetModel,
            IMixedAssetUrlCollection mixedAssetUrlCollection,
            bool async = true,
            bool useCache = true,
            System.Func<string, string> tag = null)
            : base(
                assetModel,
                mixedAssetUrlCollection,
                async,
                useCache,
                tag)
        {
            _mixedAssetUrlCollection = mixedAssetUrlCollection;
        }

        protected override void AddLoadOperations(ProcessGroup loadGroup)
        {
            // Both processes are added with weight 1.0, so the sprite load and the other-asset
            // load count equally in the group.
            var spriteProcess = loadGroup.Add(1.0f);

            LoadAssets<UnityEngine.Sprite>(_mixedAssetUrlCollection.SpriteAssetPaths)
                .Then(spriteProcess.OutCome.Dispatch)
                .Fail(spriteProcess.OutCome.ReportFail);

            var assetProcess = loadGroup.Add(1.0f);

            // Called without a type argument, unlike the sprite load above.
            LoadAssets(_mixedAssetUrlCollection.OtherAssetPaths)
                .Then(assetProcess.OutCome.Dispatch)
                .Fail(assetProcess.OutCome.ReportFail);
        }
    }
}
