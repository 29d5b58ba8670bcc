using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Application;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.JalraTo.Mvp.Models.Locale;
using SelneTia.Framework.Utilities.Lambda;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views
{
    /// <summary>
    /// Base class for views.
    /// </summary>
    public class BasicViewBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Static, so every view shares one locator, and the scene search runs only while none has
        /// been found.
        /// </summary>
        private static IModelLocator _locator;

        private readonly LambdaCollection _lambdaCollection = new LambdaCollection();

        protected IModelLocator Locator
        {
            get
            {
                if (_locator == null)
                {
                    // FindObjectOfType searches the whole scene, so it costs a scan; the result is
                    // cached in the static field.
                    _locator = FindObjectOfType<ApplicationModelLocator>();
                }

                return _locator;
            }
        }

        /// <summary>
        /// Every model accessor asks the locator again on each use; nothing is cached per view.
        /// </summary>
        protected ICashmanApplicationModel ApplicationModel => Locator.Get<ICashmanApplicationModel>();

        protected ApplicationFlowModel ApplicationFlowModel => Locator.Get<ApplicationFlowModel>();
        
        protected IAssetModel AssetModel => Locator.Get<IAssetModel>();

        private ICashmanLocaleModel LocaleModel => Locator.Get<ICashmanLocaleModel>();

        protected CashmanAudioModel CashmanAudioModel => Locator.Get<CashmanAudioModel>();

        /// <summary>
        /// Enum keys are sent as their member name, so renaming an enum member changes the
        /// translation key it looks up.
        /// </summary>
        protected string Translate(Enum key, params string[] args)
        {
            return LocaleModel.Translate(key.ToString(), args);
        }

        protected string Translate(Enum key)
        {
            return LocaleModel.Translate(key.ToString());
        }

        protected string Translate(string key, string[] args)
        {
            return LocaleModel.Translate(key, args);
        }

        protected string Translate(string key)
        {
            return LocaleModel.Translate(key);
        }

        /// <summary>
        /// Loads a Resources asset.
        /// This is a convenience method as a shortcut for the one provided in the asset model.
        /// </summary>
        /// <param name="assetPath">Asset path relative to the Resources folder.</param>
        /// <param name="asyncMode">True for async mode, false otherwise.</param>
        /// <typeparam name="TAsset">The type of asset to load.</typeparam>
        /// <returns>A Promise of the asset.</returns>
        protected IPromise<TAsset> LoadAsset<TAsset>(string assetPath, bool asyncMode = true) where TAsset : UnityEngine.Object
        {
            return AssetModel.LoadAsset<TAsset>(assetPath, asyncMode);
        }

        /// <summary>
        /// Loads a single sprite by name from an atlas; useCache is passed straight to the asset
        /// model.
        /// </summary>
        protected IPromise<Sprite> LoadSprite(string atalsPath, string assetName, bool asyncMode = true, bool useCache = true)
        {
            return AssetModel.LoadSprite(atalsPath, assetName, asyncMode, useCache);
        }

        /// <summary>
        /// This goes to the asset model's LoadAsset overload for many paths; the promise settles
        /// with the whole list of assets.
        /// </summary>
        protected IPromise<List<TAsset>> LoadAssets<TAsset>(IEnumerable<string> assetUrls, bool asyncMode = true) where TAsset : UnityEngine.Object
        {
            return AssetModel.LoadAsset<TAsset>(assetUrls, asyncMode);
        }

        /// <summary>
        /// Callback used by Monobehaviours to execute logic before the gameObject is removed and destroyed.
        /// By default the lambdas are removed.
        /// Be sure to invoke this callback if you override it.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Subclasses that override OnDestroy must call base, or lambdas made by this view stay
            // valid after it is destroyed.
            InvalidateLambdas();
        }

        #region Audio

        /// <summary>
        /// Plays a clip by its name in the game audio model.
        /// </summary>
        /// <param name="audioClipName">The clip name.</param>
        /// <param name="fadeDuration">The duration of the fade.</param>
        /// <param name="loop">True to loop, false otherwise.</param>
        /// <param name="audioGroup">The clip group.</param>
        /// <param name="volume">The volume.</param>
        /// <param name="audioSourceClipGroupId">The group id.</param>
        /// <param name="dspSchedulePlayTime">The start time.</param>
        /// <returns>The audio source playing the clip.</returns>
        protected AudioSource PlayClip(string audioClipName, float fadeDuration = 0, bool loop = false, AudioGroups audioGroup = AudioGroups.Sounds,
            float volume = 1, int audioSourceClipGroupId = 0, double dspSchedulePlayTime = -1)
        {
            // Defaults: no fade, no loop, Sounds group, full volume, group id 0, and
            // dspSchedulePlayTime -1 passed on as given.
            return CashmanAudioModel.PlayClip(audioClipName, fadeDuration, loop, audioGroup, volume, audioSourceClipGroupId, dspSchedulePlayTime);
        }

        /// <summary>
        /// Fades the volume of a clip over time to the required quantity.
        /// </summary>
        protected bool FadeVolumeOnClipTo(string audioClipName, float fadeDuration, float volume, int audioSourceClipGroupId = 0)
        {
            return CashmanAudioModel.FadeVolumeOnClipTo(audioClipName, fadeDuration, volume, audioSourceClipGroupId);
        }

        /// <summary>
        /// Stops a clip from the Game Audio Model.
        /// </summary>
        /// <param name="audioClipName">The name of the clip.</param>
        /// <param name="fadeDuration">The fade duration.</param>
        /// <param name="audioSourceClipGroupId">The group id.</param>
        protected void StopClip(string audioClipName, float fadeDuration = 0, int audioSourceClipGroupId = 0)
        {
            CashmanAudioModel.StopClip(audioClipName, fadeDuration, audioSourceClipGroupId);
        }

        /// <summary>
        /// Starts a coroutine that plays a sound after a few seconds. Receives the sound name as string.
        /// </summary>
        /// <param name="secondsDelay">Delay in seconds.</param>
        /// <param name="audioClipName">The name of the clip.</param>
        /// <param name="realtimeDelay">True to ignore time scale for time measuring purposes in the delay, false otherwise.</param>
        /// <returns>The coroutine.</returns>
        protected IEnumerator PlayClipAfterSeconds(float secondsDelay, string audioClipName, bool realtimeDelay = false)
        {
            // WaitForSeconds follows Time.timeScale, so with a scale of 0 the clip never plays;
            // realtime mode ignores the scale.
            if (realtimeDelay)
                yield return new WaitForSecondsRealtime(secondsDelay);
            else
                yield return new WaitForSeconds(secondsDelay);

            // Always plays with PlayClip defaults: no fade, no loop, Sounds group, volume 1.
            PlayClip(audioClipName);
        }

        /// <summary>
        /// Pauses a clip
        /// </summary>
        /// <param name="audioClipName">The name of the clip.</param>
        /// <param name="audioSourceClipGroupId">The group id.</param>
        protected void PauseClip(string audioClipName, int audioSourceClipGroupId = 0)
        {
            CashmanAudioModel.PauseClip(audioClipName, audioSourceClipGroupId);
        }

        /// <summary>
        /// Resumes a clip by its name in the game audio model.
        /// </summary>
        /// <param name="audioClipName">The name of the clip.</param>
        /// <param name="audioSourceClipGroupId">The group id.</param>
        protected void ResumeClip(string audioClipName, int audioSourceClipGroupId = 0)
        {
            CashmanAudioModel.ResumeClip(audioClipName, audioSourceClipGroupId);
        }

        /// <summary>
        /// Mutes the music.
        /// </summary>
        protected void MuteMusic()
        {
            CashmanAudioModel.MutedMusic.Value = true;
        }

        /// <summary>
        /// Unmutes the music.
        /// </summary>
        protected void UnmuteMusic()
        {
            CashmanAudioModel.MutedMusic.Value = false;
        }

        /// <summary>
        /// Toggles the music mute.
        /// </summary>
        protected void MuteMusicToggle()
        {
            // The toggle reads and then writes the shared model value, so every view that binds
            // MutedMusic sees the change.
            CashmanAudioModel.MutedMusic.Value = !CashmanAudioModel.MutedMusic.Value;
        }

        /// <summary>
        /// Mutes the sounds.
        /// </summary>
        protected void MuteSounds()
        {
            CashmanAudioModel.MutedSounds.Value = true;
        }

        /// <summary>
        /// Unmutes the sounds.
        /// </summary>
        protected void UnmuteSounds()
        {
            CashmanAudioModel.MutedSounds.Value = false;
        }

        /// <summary>
        /// Toggles the sounds mute.
        /// </summary>
        protected void MuteSoundsToggle()
        {
            CashmanAudioModel.MutedSounds.Value = !CashmanAudioModel.MutedSounds.Value;
        }
        #endregion

        protected BindableProperty<bool> MutedSounds => CashmanAudioModel.MutedSounds;

        protected BindableProperty<bool> MutedMusic => CashmanAudioModel.MutedMusic;

        /// <summary>
        /// Adds a lambda.
        /// </summary>
        /// <param name="callback">The lambda.</param>
        /// <returns>The weak lambda containing the internal instance of the lambda.</returns>
        protected Action Lambda(Action callback)
        {
            // The returned delegate is tied to this view's collection, so InvalidateLambdas on
            // destroy makes it invalid too.
            return _lambdaCollection.Create(callback);
        }

        /// <summary>
        /// Adds a lambda.
        /// </summary>
        /// <param name="callback">The lambda.</param>
        /// <typeparam name="T">The parameter of the lambda.</typeparam>
        /// <returns>The weak lambda containing the internal instance of the lambda.</returns>
        protected Action<T> Lambda<T>(Action<T> callback)
        {
            return _lambdaCollection.Create(callback);
        }

       
        /// <summary>
        /// Makes the lambdas invalid.
        /// </summary>
        protected void InvalidateLambdas()
        {
            _lambdaCollection.Dispose();
        }

        #region Coroutines

        /// <summary>
        /// Executes an action after a few frames.
        /// </summary>
        /// <param name="action">The action to be executed.</param>
        /// <param name="frames">The amount of frames to wait before executing the action.</param>
        /// <param name="groupType">The group in which the coroutine will run.</param>
        protected void ExecuteAfterFrames(Action action, int frames = 1,
            CoroutineScheduler.CoroutineGroupType groupType = CoroutineScheduler.CoroutineGroupType.DefaultGroup)
        {
            // The coroutine runs on the shared scheduler singleton, not on this view, so
            // destroying or disabling the view does not stop it.
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(
                CoroutineScheduler.ExecuteAfterFrames(frames, () => ExecutionWrapper(action)),
                groupType);
        }

        /// <summary>
        /// Executes an action after some seconds
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="seconds">The amount of seconds to wait before the action is executed.</param>
        /// <param name="groupType">The group in which the coroutine will run.</param>
        /// <returns>The Coroutine Wrapper.</returns>
        protected IEnumerator ExecuteAfterSeconds(Action action, float seconds,
            CoroutineScheduler.CoroutineGroupType groupType = CoroutineScheduler.CoroutineGroupType.DefaultGroup)
        {
            // Returns the enumerator the scheduler gives back; the wait has started already, and
            // the caller need not start it again.
            return SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(
                CoroutineScheduler.ExecuteAfterSeconds(seconds, () => ExecutionWrapper(action)),
                groupType);
        }

        private void ExecutionWrapper(Action action)
        {
            // A destroyed Unity object compares equal to null, so this check drops the action when
            // the view was destroyed while waiting.
            if (this != null && gameObject != null )
            {
                // Call is an extension method from the project.
                action.Call();
            }
        }

        #endregion

        /// <summary>
        /// Enables user Touch input.
        /// </summary>
        protected virtual void EnableUI()
        {
            // Goes through the shared application model, so it changes input for the whole app,
            // not just this view.
            ApplicationModel.EnableUI();
        }

        /// <summary>
        /// Disables user Touch input.
        /// </summary>
        protected virtual void DisableUI()
        {
            ApplicationModel.DisableUI();
        }

        /// <summary>
        /// This is the global UI flag that BasicCashmanViewBehaviour combines with its state flag.
        /// </summary>
        protected BindableProperty<bool> UIEnabled => ApplicationModel.UIEnabled;

        protected BindableProperty<bool> ApplicationInputEnabled => ApplicationModel.InputEnabled;
    }
}
