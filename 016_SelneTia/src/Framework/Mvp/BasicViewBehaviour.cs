/*
 * Base for views that reaches application models through a locator found once by scene search and
 * shared statically by all views. Its helpers forward to those models: text through the locale
 * model, asset loads through the asset model, clip playback and mute flags through the audio
 * model, and UI enabling through the application model. Each model is fetched with Locator.Get on
 * every use rather than stored. Lambda wraps callbacks in a collection that InvalidateLambdas
 * disposes.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities.Lambda;

using UnityEngine;

namespace SelneTia.Framework.Mvp
{
    public class BasicViewBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Static, so one lookup serves every view; this cache is separate from the ones in the
        /// model and debug base classes.
        /// </summary>
        private static IModelLocator _locator;

        private readonly LambdaCollection _lambdaCollection = new LambdaCollection();

        private IModelLocator Locator
        {
            get
            {
                if (_locator == null)
                {
                    _locator = FindObjectOfType<SelneTia.JalraTo.Mvp.Models.ApplicationModelLocator>();
                }
                return _locator;
            }
        }

        private IApplicationModel ApplicationModel
        {
            get
            {
                // Fetched anew on each access, like the other model properties here.
                return Locator.Get<IApplicationModel>();
            }
        }

        protected AssetModel AssetModel
        {
            get
            {
                return Locator.Get<AssetModel>();
            }
        }

        private LocaleModel LocaleModel
        {
            get
            {
                return Locator.Get<LocaleModel>();
            }
        }

        // The program's audio model, which the newer views play through too, so both generations
        // share its clips, bundle and mute settings.
        protected JalraTo.Mvp.Models.Audio.CashmanAudioModel AudioManager
        {
            get
            {
                return Locator.Get<JalraTo.Mvp.Models.Audio.CashmanAudioModel>();
            }
        }

        protected string Translate(Enum key, params string[] args)
        {
            // The enum value's ToString is the key, so a member named Title looks up "Title"; a
            // value with no named member becomes its number as text.
            return LocaleModel.Translate(key.ToString(), args);
        }

        protected string Translate(Enum key)
        {
            return LocaleModel.Translate(key.ToString());
        }

        /// <summary>
        /// The key is passed on unchanged, as is the argument array.
        /// </summary>
        protected string Translate(string key, string[] args)
        {
            return LocaleModel.Translate(key, args);
        }

        protected string Translate(string key)
        {
            return LocaleModel.Translate(key);
        }

        protected IPromise<TAsset> LoadAsset<TAsset>(string assetPath, bool asyncMode = true) where TAsset : UnityEngine.Object
        {
            // The third argument is fixed to true for every load made by a view.
            return AssetModel.LoadAsset<TAsset>(assetPath, asyncMode, true);
        }

        protected IPromise<List<TAsset>> LoadAssets<TAsset>(IEnumerable<string> assetUrls, bool asyncMode = true) where TAsset : UnityEngine.Object
        {
            // Same call name as the single load, but given several paths; the promise yields a
            // list of assets.
            return AssetModel.LoadAsset<TAsset>(assetUrls, asyncMode, true);
        }

        /// <summary>
        /// Defaults: no fade, no looping, the Sounds group and volume 1.
        /// </summary>
        protected AudioSource PlayClip(string audioClipName, float fadeDuration = 0.0f, Boolean loop = false, AudioGroups audioGroup = AudioGroups.Sounds, float volume = 1)
        {
            return AudioManager.PlayClip(audioClipName, fadeDuration, loop, audioGroup, volume);
        }

        protected void FadeVolumeOnClipTo(string audioClipName, float fadeDuration, float volume)
        {
            AudioManager.FadeVolumeOnClipTo(audioClipName, fadeDuration, volume);
        }

        protected void StopClip(string audioClipName, float fadeDuration = 0.0f)
        {
            AudioManager.StopClip(audioClipName, fadeDuration);
        }

        protected void PauseClip(string audioClipName)
        {
            AudioManager.PauseClip(audioClipName);
        }

        protected void ResumeClip(string audioClipName)
        {
            AudioManager.ResumeClip(audioClipName);
        }

        protected void MuteMusic()
        {
            AudioManager.MutedMusic.Value = true;
        }

        protected void UnmuteMusic()
        {
            AudioManager.MutedMusic.Value = false;
        }

        protected void MuteMusicToggle()
        {
            // Reads and then writes the flag, so two calls put it back where it was.
            AudioManager.MutedMusic.Value = !AudioManager.MutedMusic.Value;
        }

        protected void MuteSounds()
        {
            AudioManager.MutedSounds.Value = true;
        }

        protected void UnmuteSounds()
        {
            AudioManager.MutedSounds.Value = false;
        }

        protected void MuteSoundsToggle()
        {
            AudioManager.MutedSounds.Value = !AudioManager.MutedSounds.Value;
        }

        protected virtual void EnableUI()
        {
            // Virtual, so a subclass may replace or extend what enabling the UI does.
            ApplicationModel.EnableUI();
        }

        protected virtual void DisableUI()
        {
            ApplicationModel.DisableUI();
        }

        protected BindableProperty<bool> MutedSounds
        {
            // Returns the model's own property, so a view binding to it sees every change made
            // anywhere.
            get
            {
                return AudioManager.MutedSounds;
            }
        }

        protected BindableProperty<bool> MutedMusic
        {
            get
            {
                return AudioManager.MutedMusic;
            }
        }

        protected BindableProperty<bool> UIEnabled
        {
            get
            {
                // The application model's flag, shared the same way as the mute flags.
                return ApplicationModel.UIEnabled;
            }
        }

        protected BindableProperty<bool> ApplicationInputEnabled
        {
            get
            {
                return ApplicationModel.InputEnabled;
            }
        }

        protected Action Lambda(Action callback)
        {
            // The wrapper comes from the view's single collection; InvalidateLambdas disposes that
            // same collection, which the readonly field keeps for later calls.
            return _lambdaCollection.Create(callback);
        }

        protected Action<T> Lambda<T>(Action<T> callback)
        {
            return _lambdaCollection.Create(callback);
        }

        protected void InvalidateLambdas()
        {
            _lambdaCollection.Dispose();
        }
    }
}
