/*
 * Plays, fades, pauses and stops audio clips. Each clip path maps to one AudioSource component,
 * and all of them sit on a single GameObject that is created when first needed and also holds the
 * AudioListener. Mute state for music and sounds lives in two bindable properties. Initialize
 * hooks their change events to deferred handlers that write the mixer and the persistent store,
 * then restores the stored flags. Fades are DOTween tweens whose id is the clip path, so playing,
 * fading or stopping a path first kills that path's tween. A static name-to-path cache lets
 * removal find a source's dictionary key from its clip name.
 */
namespace SelneTia.JalraTo.Audio
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Async;
    using SelneTia.CyleBex.Core.Logging;
    using DG.Tweening;
    using Framework.Audio;
    using Framework.Mvp;
    using Framework.Mvp.Models.PersistentStore;
    using Mvp.Models.Assets;
    using UnityEngine;
    using UnityEngine.Audio;

    public abstract class CashmanAudioManager : Model, ICashmanAudioManager
    {
        private UnityEngine.GameObject _gameObject;

        public const float BackgroundVolumeLevel = 0.22f;

        public const float BackgroundVolumeFadeDuration = 1.0f;

        public const float SoundFxFadeDuration = 0.5f;

        /// <summary>
        /// Persistent store keys for the mute flags. The getters treat a stored 1 as muted and any
        /// other value as unmuted.
        /// </summary>
        private static readonly string MutedSoundsStoreKey = "SoundMute";

        private static readonly string MutedMusicStoreKey = "MusicMute";

        /// <summary>
        /// Names of the exposed AudioMixer parameters that every SetFloat call in this class
        /// targets.
        /// </summary>
        private static readonly string SoundsChannel = "SoundsVolume";

        private static readonly string MusicChannel = "MusicVolume";

        /// <summary>
        /// These are written to the exposed mixer parameters, which Unity measures in decibels. -80
        /// is the bottom of that range and 0 leaves the group unattenuated.
        /// </summary>
        private const float MutedVolume = -80f;

        private const float NormalVolume = 0f;

        // unity loads the audio files in the resources folder eventhough they are in bundles. This dictionary caches the
        // clip path keyed off the clip name for instances where only the clip name is provided. This is solely necessary
        // because Unity does not allow us to override the clip from the AudioSource.
        private static readonly IDictionary<string, string> _cachedClipNameToPathLookup = new Dictionary<string, string>();

        /// <summary>
        /// Setting this raises OnChange, which Initialize wires to SetAndStoreMusicMuted. The mixer
        /// and the store therefore follow it one deferred tick later.
        /// </summary>
        public readonly MutableBindableProperty<bool> MutedMusic = new MutableBindableProperty<bool>();

        public readonly MutableBindableProperty<bool> MutedSounds = new MutableBindableProperty<bool>();

        /// <summary>
        /// Keyed by the path string exactly as the caller passed it, so "big" and "audio/big" get
        /// separate sources. Replaying the same path reuses its source instead of adding a
        /// component.
        /// </summary>
        private readonly Dictionary<string, AudioSource> AudioSources = new Dictionary<string, AudioSource>();

        protected abstract AudioMixer AudioMixer { get; }

        protected CashmanAudioManager()
        {
        }

        /// <summary>
        /// Created only on first access, so exactly one AudioListener is added. Every AudioSource
        /// made by GetAudioSource is a component on this object.
        /// </summary>
        protected GameObject GameObject
        {
            get
            {
                if (_gameObject == null)
                {
                    _gameObject = new GameObject("CashmanAudioManager");
                    _gameObject.AddComponent<AudioListener>();
                }
                return _gameObject;
            }
        }

        protected virtual IAssetModel AssetModel
        {
            get
            {
                return Get<IAssetModel>();
            }
        }

        protected virtual IPersistentStoreModel PersistentStoreModel
        {
            get
            {
                return Get<IPersistentStoreModel>();
            }
        }

        protected override void Dispose()
        {
            this.KillAllSounds();
        }

        /// <summary>
        /// The handlers are attached before RestoreVolumes runs. Any change event raised by its Set
        /// calls therefore also goes through the deferred mixer-and-store handlers.
        /// </summary>
        protected override void Initialize()
        {
            MutedSounds.OnChange += SetAndStoreSoundsMuted;
            MutedMusic.OnChange += SetAndStoreMusicMuted;

            RestoreVolumes();
        }

        /// <summary>
        /// The mixer is written directly here rather than waiting for the deferred handlers, so the
        /// stored volumes apply at once on startup.
        /// </summary>
        private void RestoreVolumes()
        {
            MutedMusic.Set(GetMusicState());
            MutedSounds.Set(GetSoundState());

            AudioMixer.SetFloat(MusicChannel, MutedMusic.Value ? MutedVolume : NormalVolume);
            AudioMixer.SetFloat(SoundsChannel, MutedSounds.Value ? MutedVolume : NormalVolume);
        }

        /// <summary>
        /// Only an exact stored value of 1 counts as muted; 0 or any other number reads as false.
        /// </summary>
        private bool GetMusicState()
        {
            long storedState;
            PersistentStoreModel.GetValueWithKey(MutedMusicStoreKey, out storedState);
            return storedState == 1;
        }

        private bool GetSoundState()
        {
            long storedState;
            PersistentStoreModel.GetValueWithKey(MutedSoundsStoreKey, out storedState);
            return storedState == 1;
        }

        /// <summary>
        /// The mixer and the store are both updated inside the deferred callback. A store read made
        /// before it runs, such as by OnApplicationFocus, still sees the previous flag.
        /// </summary>
        protected void SetAndStoreSoundsMuted(bool muted)
        {
            // this is on the next frame to prevent a crash when reading the audio file sizes
            new SystemDeferredCall(TimeSpan.FromTicks(1),
                    () =>
                    {
                        AudioMixer.SetFloat(SoundsChannel, muted ? MutedVolume : NormalVolume);
                        PersistentStoreModel.AddOrUpdateKeyAndValue(MutedSoundsStoreKey, muted ? 1L : 0L);
                    }, true
                );
        }

        protected void SetAndStoreMusicMuted(bool muted)
        {
            // this is on the next frame to prevent a crash when reading the audio file sizes
            new SystemDeferredCall(TimeSpan.FromTicks(1),
                () =>
                {
                    AudioMixer.SetFloat(MusicChannel, muted ? MutedVolume : NormalVolume);
                    PersistentStoreModel.AddOrUpdateKeyAndValue(MutedMusicStoreKey, muted ? 1L : 0L);
                }, true
            );
        }

        /// <summary>
        /// Losing focus forces both channels to MutedVolume without touching the properties or the
        /// store. Regaining focus re-reads the store, so the stored flags, not the bindable
        /// properties, decide the volumes restored.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                bool soundState = GetSoundState();
                bool musicState = GetMusicState();
                AudioMixer.SetFloat(SoundsChannel, soundState ? MutedVolume : NormalVolume);
                AudioMixer.SetFloat(MusicChannel, musicState ? MutedVolume : NormalVolume);
            }
            else
            {
                AudioMixer.SetFloat(SoundsChannel, MutedVolume);
                AudioMixer.SetFloat(MusicChannel, MutedVolume);
            }
        }
        
        /// <summary>
        /// Tweens are looked up through the name cache, so only sources whose path contained a '/'
        /// get their tween killed. Kill is called without completing, so no OnComplete runs. Once
        /// the loop has finished, the dictionary is emptied in a single Clear.
        /// </summary>
        public virtual void KillAllSounds()
        {
            string probablyInvalidClipPath;

            foreach (var audioSource in AudioSources.Values)
            {
                if (TryGetClipPath(audioSource.clip.name, out probablyInvalidClipPath))
                {
                    DOTween.Kill(probablyInvalidClipPath);
                }

                UnityEngine.Object.Destroy(audioSource);
            }

            AudioSources.Clear();
        }

        /// <summary>
        /// The check tests the path, but the dictionary is keyed by clip name, so repeated calls
        /// still rewrite the entry. The last segment is kept as the name, for example
        /// "sfx/win/big" caches "big".
        /// </summary>
        protected static void CacheClipPathToName(string audioClipPath)
        {
            if (!_cachedClipNameToPathLookup.ContainsKey(audioClipPath))
            {
                var parts = audioClipPath.Split('/');
                // A path with no '/' adds no entry, so TryGetClipPath later fails for it. With
                // "a/big" followed by "b/big", the name "big" ends up mapped to "b/big".
                if (parts.Length > 1)
                {
                    var clipName = parts[parts.Length - 1];
                    _cachedClipNameToPathLookup[clipName] = audioClipPath;
                }
            }
        }

        protected static bool TryGetClipPath(string clipName, out string clipPath)
        {
            return _cachedClipNameToPathLookup.TryGetValue(clipName, out clipPath);
        }

        /// <summary>
        /// Killing with complete set to true jumps any running tween to its end and fires its
        /// OnComplete. If a StopClip fade was running, its removal therefore happens first, and
        /// GetAudioSource then builds a fresh source. Returns null when the clip fails to load.
        /// </summary>
        public virtual AudioSource PlayClip(string audioClipPath, float fadeDuration = 0f, bool loop = false, AudioGroups audioGroup = AudioGroups.Sounds, float volume = 1f, int audioSourceClipGroupId = 0, double dspSchedulePlayTime = -1)
        {
            CacheClipPathToName(audioClipPath);

            DOTween.Kill(audioClipPath, true);
            AudioSource audioSource = GetAudioSource(audioClipPath);

            if (audioSource != null)
            {
                audioSource.loop = loop;

                // A zero or negative duration sets the volume at once. Otherwise the source starts
                // silent; for example, a duration of 0.5 and a volume of 1 ramp it from 0 to 1
                // over half a second.
                if (fadeDuration <= float.Epsilon)
                {
                    audioSource.volume = volume;
                }
                else
                {
                    audioSource.volume = 0f;
                    DOTween.To(
                            () => audioSource.volume
                            , (x) => audioSource.volume = x
                            , volume
                            , fadeDuration)
                        .SetId(audioClipPath);
                }

                // A looping clip that is already playing keeps running untouched, while a
                // non-looping clip restarts on every call. The default dspSchedulePlayTime of -1
                // is never later than the current DSP time, so it plays immediately; a future DSP
                // time uses PlayScheduled.
                if (!loop || !audioSource.isPlaying)
                {
                    if (dspSchedulePlayTime <= AudioSettings.dspTime)
                    {
                        audioSource.Play();
                    }
                    else
                    {
                        audioSource.PlayScheduled(dspSchedulePlayTime);
                    }
                }

                audioSource.outputAudioMixerGroup = GetAudioGroup(audioGroup);
            }

            // Each play sweeps out finished one-shot sources, so the dictionary does not keep
            // growing with spent sounds.
            PurgeCompletedAudioSources();

            return audioSource;
        }

        /// <summary>
        /// When audioSourceClipGroupIds is given it is indexed in step with audioClipPaths, so it
        /// must be at least as long.
        /// </summary>
        public void FadeVolumeOnClipsTo(string[] audioClipPaths, float fadeDuration, float volume, int[] audioSourceClipGroupIds = null)
        {
            for (var i = 0; i < audioClipPaths.Length; i++)
            {
                FadeVolumeOnClipTo(audioClipPaths[i], fadeDuration, volume, audioSourceClipGroupIds != null ? audioSourceClipGroupIds[i] : 0);
            }
        }

        /// <summary>
        /// Unlike PlayClip, this never creates a source. It tweens from the current volume and
        /// returns false, with a warning, when the path has no source.
        /// </summary>
        public virtual bool FadeVolumeOnClipTo(string audioClipPath, float fadeDuration, float volume, int audioSourceClipGroupId = 0)
        {
            DOTween.Kill(audioClipPath, true);
            AudioSource audioSource = GetExistingAudioSource(audioClipPath);

            if (audioSource != null)
            {
                DOTween.To(
                        () => audioSource.volume
                        , (x) => audioSource.volume = x
                        , volume
                        , fadeDuration)
                    .SetId(audioClipPath);
            }
            else
            {
                LogFailedToLoadAudioWarning(audioClipPath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// With a positive duration, the volume tweens to 0 and the source is removed in
        /// OnComplete. Because the tween uses the path as its id, a later PlayClip for the same
        /// path completes it early.
        /// </summary>
        public virtual void StopClip(string audioClipPath, float fadeDuration = 0f, int audioSourceClipGroupId = 0)
        {
            DOTween.Kill(audioClipPath, true);
            AudioSource audioSource = GetExistingAudioSource(audioClipPath);

            if (audioSource != null)
            {
                if (fadeDuration <= float.Epsilon)
                {
                    RemoveAudioSource(audioSource);
                }
                else
                {
                    DOTween.To(
                            () => audioSource.volume
                            , (x) => audioSource.volume = x
                            , 0f
                            , fadeDuration)
                        .OnComplete(() => RemoveAudioSource(audioSource)).SetId(audioClipPath);
                
                }
            }
        }

        public void PauseClips(string[] audioClipPaths, int[] audioSourceClipGroupIds = null)
        {
            for (var i = 0; i < audioClipPaths.Length; i++)
            {
                PauseClip(audioClipPaths[i], audioSourceClipGroupIds != null ? audioSourceClipGroupIds[i] : 0);
            }
        }

        /// <summary>
        /// This goes through GetAudioSource, so pausing a path that was never played loads the clip
        /// and adds a stopped source. That source counts as completed and is dropped by the next
        /// purge.
        /// </summary>
        public virtual void PauseClip(string audioClipPath, int audioSourceClipGroupId = 0)
        {
            AudioSource audioSource = GetAudioSource(audioClipPath);
            if (audioSource != null)
            {
                audioSource.Pause();
            }
        }

        public void ResumeClips(string[] audioClipPaths, int[] audioSourceClipGroupIds = null)
        {
            for (var i = 0; i < audioClipPaths.Length; i++)
            {
                ResumeClip(audioClipPaths[i], audioSourceClipGroupIds != null ? audioSourceClipGroupIds[i] : 0);
            }
        }

        public virtual void ResumeClip(string audioClipPath, int audioSourceClipGroupId = 0)
        {
            AudioSource audioSource = GetAudioSource(audioClipPath);
            if (audioSource != null)
            {
                audioSource.UnPause();
            }
        }

        /// <summary>
        /// The enum value's name is the search string and the first match is returned. If no group
        /// matches, indexing the empty array throws IndexOutOfRangeException.
        /// </summary>
        protected AudioMixerGroup GetAudioGroup(AudioGroups audioGroupName)
        {
            AudioMixerGroup[] groups = AudioMixer.FindMatchingGroups(audioGroupName.ToString());
            return groups[0];
        }

        /// <summary>
        /// For example, "click" is requested as "audio/click", while "sfx/click" is passed through
        /// unchanged. If Then has not run by the time of return, null comes back.
        /// </summary>
        protected virtual AudioClip GetAudioClip(string audioClipPath)
        {
            AudioClip audioClip = null;
            // The result is returned synchronously, so the clip is loaded at once; a clip named
            // without its bundle is in the audio bundle.
            AssetModel.LoadAsset<AudioClip>(audioClipPath.Contains("/") ? audioClipPath : "audio/" + audioClipPath, false).Then(ac =>
            {
                audioClip = ac;
            });
            return audioClip;
        }

        private AudioSource GetExistingAudioSource(string audioClipPath)
        {
            if (!AudioSources.ContainsKey(audioClipPath)) return null;
            AudioSource audioSource = AudioSources[audioClipPath];
            return audioSource;
        }

        /// <summary>
        /// Nothing is stored when loading fails, so each later call for that path tries to load
        /// again and logs again.
        /// </summary>
        private AudioSource GetAudioSource(string audioClipPath)
        {
            AudioSource audioSource = GetExistingAudioSource(audioClipPath);

            if (audioSource == null)
            {
                AudioClip audioClip = GetAudioClip(audioClipPath);
                if (audioClip != null)
                {
                    audioSource = GameObject.AddComponent<AudioSource>();
                    audioSource.clip = audioClip;
                    audioSource.playOnAwake = false;
                    AudioSources.Add(audioClipPath, audioSource);
                }
                else
                {
                    LogFailedToLoadAudioWarning(audioClipPath);
                }
            }

            return audioSource;
        }

        /// <summary>
        /// Remove all stale/completed audio clips that have no reason to stay around
        /// e.g. sounds that aren't looping that are now complete 
        /// </summary>
        private void PurgeCompletedAudioSources()
        {
            // Keys are gathered first and removed after the loop, because removing from a
            // Dictionary while enumerating it throws InvalidOperationException.
            List<string> completedAudioPaths = new List<string>();
            foreach (KeyValuePair<string, AudioSource> audioSource in AudioSources)
            {

                if (AudioSourcePlaybackCompleted(audioSource.Value))
                {
                    // Unity's bool conversion is false for a destroyed component. A source
                    // destroyed elsewhere is still dropped from the dictionary, but without a
                    // second Destroy.
                    if (audioSource.Value)
                    {
                        UnityEngine.Object.Destroy(audioSource.Value);
                    }

                    completedAudioPaths.Add(audioSource.Key);
                }
            }
            foreach (string pathToRemove in completedAudioPaths)
            {
                AudioSources.Remove(pathToRemove);
            }
        }

        /// <summary>
        /// The dictionary key is recovered from the clip's name via the cache. If no path is cached
        /// for that name, the component is destroyed but its entry stays. That entry then compares
        /// equal to null, counts as completed, and is removed by the next purge.
        /// </summary>
        private void RemoveAudioSource(AudioSource audioSource)
        {
            string probablyInvalidClipPath;

            if (TryGetClipPath(audioSource.clip.name, out probablyInvalidClipPath))
            {
                AudioSources.Remove(probablyInvalidClipPath);
            }

            UnityEngine.Object.Destroy(audioSource);
        }

        protected bool AudioSourcePlaybackCompleted(AudioSource audioSource)
        {
            if (audioSource == null) return true;
            // A paused clip has timeSamples above 0 and is kept; a looping clip is never treated
            // as completed.
            return !audioSource.loop && !audioSource.isPlaying && audioSource.timeSamples == 0;

        }

        protected void LogFailedToLoadAudioWarning(string audioClipPath)
        {
            // Need to parse the input to get a string containing the bundle name, it's the first segment of the string before a "/"
            var firstSlashIndex = audioClipPath.IndexOf("/");
            // For example, "sfx/win/big" logs bundle "sfx" and file "win/big". "/big" has its
            // slash at index 0, so it logs "[NO BUNDLE]" with the full path as the file.
            var hasBundle = firstSlashIndex > 0;

            var targetBundleName = !hasBundle ? "[NO BUNDLE]" : audioClipPath.Substring(0, firstSlashIndex);
            var targetFileName = !hasBundle ? audioClipPath : audioClipPath.Substring(firstSlashIndex + 1);

            Log.Warn(this, "Failed to load audio file: {0} from bundle: {1}", targetFileName, targetBundleName);
        }
    }
}
