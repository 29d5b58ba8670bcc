using System;
using SelneTia.JalraTo.Core.SceneLoading;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    /// <summary>
    /// The loading half of the scene loader presenters: the scene comes through the asset model, with
    /// the debug loader when the debug console is enabled (SceneLoader.Create).
    /// </summary>
    public abstract partial class SceneLoaderPresenter
    {
        /// <summary>
        /// Loads the scene additively and asynchronously; the promise settles with the load.
        /// </summary>
        protected IPromise LoadScene(string scenePath)
        {
            return SceneLoader.Create(AssetModel).LoadScene(scenePath);
        }

        /// <summary>
        /// As LoadScene(scenePath, trigger), with a payload for the trigger.
        /// </summary>
        protected void LoadScene(string scenePath, StateMachineEvents.Triggers trigger, object payload)
        {
            LoadScene(scenePath)
                .Then(Lambda(() =>
                {
                    Dispatch(trigger, payload);
                }))
                .Fail(this.Lambda<Exception>(error =>
                {
                    Log.Error(this, $"Error loading scene {error}");
                    ThrowError(SelneTia.Framework.Mvp.Models.Errors.AssetError.GenericAssetError.WithCallBack(() =>
                    {
                        LoadScene(scenePath, trigger, payload);
                    }));
                }));
        }

        /// <summary>
        /// Turns the screen back to landscape, on the application group of the scheduler.
        /// </summary>
        protected void Reorient()
        {
            CoroutineScheduler.Instance.RunCoroutine(ChangeOrientation(ScreenOrientation.LandscapeLeft, () => { }),
                CoroutineScheduler.CoroutineGroupType.AppGroup);
        }
    }
}
