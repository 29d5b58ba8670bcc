/*
 * Loads scenes through the asset model and hands callers a fresh promise that follows the asset
 * model's load. Create returns the debug subclass when the debug console is enabled in the
 * application configuration, and the plain loader otherwise. StartSceneLoading is the shared step,
 * and subclasses can call it directly to get around their own LoadScene override.
 */
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Core.SceneLoading.Debug;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Core.SceneLoading
{
    public class SceneLoader : IAsyncSceneLoader
    {
        private readonly IAssetModel _assetModel;

        public SceneLoader(IAssetModel assetModel)
        {
            _assetModel = assetModel;
        }

        public static IAsyncSceneLoader Create(IAssetModel assetModel)
        {
            if (ApplicationConfigurationStorage.Instance.DebugConsoleEnabled)
            {
                return new DebugSceneLoader(assetModel);
            }
            return new SceneLoader(assetModel);
        }

        public virtual IPromise LoadScene(string scene, bool additive = true, bool asyncronous = true)
        {
            return StartSceneLoading(scene, additive, asyncronous);
        }

        protected IPromise StartSceneLoading(string scenePath, bool additive = true, bool asyncronous = true)
        {
            // Callers get this separate promise, which only forwards LoadLevel's dispatch, failure
            // and progress, and not the asset model's own promise.
            var promise = new Promise();
            _assetModel.LoadLevel(scenePath, additive, asyncronous)
            .Then(promise.Dispatch)
            .Fail(promise.ReportFail)
            .Progress(promise.ReportProgress);
            return promise;
        }
    }
}
