/*
 * Loads a scene and dispatches the given trigger once the load succeeds.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public abstract partial class SceneLoaderPresenter : PreloaderPresenter
    {
        protected void LoadScene(string scenePath, StateMachineEvents.Triggers trigger)
        {
            LoadScene(scenePath)
                .Then(Lambda(() =>
                {
                    Dispatch(trigger);
                }))
                .Fail(this.Lambda<System.Exception>(error =>
                {
                    Log.Error(this, $"Error loading scene {error}");
                    // On failure, the generic asset error's callback calls LoadScene again with
                    // the same path and trigger, so each time that callback runs a new attempt
                    // starts.
                    ThrowError(SelneTia.Framework.Mvp.Models.Errors.AssetError.GenericAssetError.WithCallBack(() =>
                    {
                        LoadScene(scenePath, trigger);
                    }));
                }));
        }
    }
}
