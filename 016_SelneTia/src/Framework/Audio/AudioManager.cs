/*
 * Plays, fades, pauses and stops named audio clips, and keeps the music and sound mute settings.
 * Each clip name maps to one AudioSource component. The component is added to this GameObject on
 * first use with a clip loaded from the audio bundle. It stays in AudioSources until it is
 * stopped, killed, or found finished by the purge that runs after each PlayClip. Volume fades are
 * DOTween tweens whose id is the clip name, so most calls on a clip first kill that clip's running
 * tween. Mute state flows from the two bindable properties into the mixer's exposed channels and
 * the persistent store, and is read back from the store at Start and whenever focus returns.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using UnityEngine;
using UnityEngine.Audio;
using Debug = UnityEngine.Debug;

namespace SelneTia.Framework.Audio
{
    [RequireComponent(typeof(AudioListener))]
    public class AudioManager : ModelBehaviour, IModel
    {
        /// <summary>
        /// Values written to the SoundsVolume and MusicVolume mixer parameters: MutedVolume for a
        /// muted channel, NormalVolume otherwise.
        /// </summary>
        private const float MutedVolume = -80;
        private const float NormalVolume = 0;
        private static readonly string AudioBundleName = "audio";
        /// <summary>
        /// Mute flags are stored under these keys as 1 for muted and 0 for not muted; any other
        /// stored number reads back as not muted.
        /// </summary>
        private static readonly string MutedSoundsStoreKey = "SoundMute";
        private static readonly string MutedMusicStoreKey = "MusicMute";
        private static readonly string SoundsChannel = "SoundsVolume";
        private static readonly string MusicChannel = "MusicVolume";

        public AudioMixer AudioMixer;
        public readonly MutableBindableProperty<bool> MutedMusic = new MutableBindableProperty<bool>();
        public readonly MutableBindableProperty<bool> MutedSounds = new MutableBindableProperty<bool>();

        /// <summary>
        /// Keyed by the clip name the caller passed in, which is also the DOTween id used for that
        /// clip's fades.
        /// </summary>
        private readonly Dictionary<string, AudioSource> AudioSources = new Dictionary<string, AudioSource>();

        protected virtual AssetModel AssetModel { get { return Locator.Get<AssetModel>(); }}
        protected PersistentStoreModel PersistentStoreModel { get { return Locator.Get<PersistentStoreModel>(); } }

        void Awake()
        {
            // Subscribing in Awake, before Start runs RestoreVolumes, lets changes made by the
            // restored values reach the mixer and the store through these handlers.
            MutedSounds.OnChange += SetAndStoreSoundsMuted;
            MutedMusic.OnChange += SetAndStoreMusicMuted;
        }

        public void DoDestroy()
        {
            KillAllSounds();
            InvalidateLambdas();
        }

        void Start()
        {
            RestoreVolumes();
        }

        private void RestoreVolumes()
        {
            MutedMusic.Value = GetMusicState();
            MutedSounds.Value = GetSoundState();
        }

        private bool GetMusicState()
        {
            long mutedMusic;
            PersistentStoreModel.GetValueWithKey(MutedMusicStoreKey, out mutedMusic);
            return mutedMusic == 1;
        }

        private bool GetSoundState()
        {
            long mutedSounds;
            PersistentStoreModel.GetValueWithKey(MutedSoundsStoreKey, out mutedSounds);
            return mutedSounds == 1;
        }

        private void SetAndStoreSoundsMuted(bool muted)
        {
            AudioMixer.SetFloat(SoundsChannel, muted ? MutedVolume : NormalVolume);
            PersistentStoreModel.AddOrUpdateKeyAndValue(MutedSoundsStoreKey, muted ? 1L : 0L);
        }

        private void SetAndStoreMusicMuted(bool muted)
        {
            AudioMixer.SetFloat(MusicChannel, muted ? MutedVolume : NormalVolume);
            PersistentStoreModel.AddOrUpdateKeyAndValue(MutedMusicStoreKey, muted ? 1L : 0L);
        }

        void OnApplicationFocus(bool focus)
        {
            // Losing focus mutes both channels at the mixer only and leaves the properties and
            // stored flags alone. Regaining focus rereads the stored flags, so a channel the user
            // muted stays muted.
            if (focus)
            {
                AudioMixer.SetFloat(SoundsChannel, GetSoundState() ? MutedVolume : NormalVolume);
                AudioMixer.SetFloat(MusicChannel, GetMusicState() ? MutedVolume : NormalVolume);
            }
            else
            {
                AudioMixer.SetFloat(SoundsChannel, MutedVolume);
                AudioMixer.SetFloat(MusicChannel, MutedVolume);
            }
        }

        public void KillAllSounds()
        {
            foreach (var clip in AudioSources.Values)
            {
                // Tweens are killed by the clip's asset name, and Destroy removes only the
                // AudioSource component, not the GameObject.
                DOTween.Kill(clip.clip.name);
                Destroy(clip);
            }
            AudioSources.Clear();
        }

        public AudioSource PlayClip(string audioClipName, float fadeDuration = 0f, bool loop = false, AudioGroups audioGroup = AudioGroups.Sounds, float volume = 1f)
        {
            // Passing true completes the running tween before killing it, so a fade-out started by
            // StopClip finishes at once and its OnComplete removal runs before the source lookup.
            DOTween.Kill(audioClipName, true);
            var audioSource = GetAudioSource(audioClipName);
            if (audioSource != null)
            {
                audioSource.loop = loop;
                // Zero or negative durations set the volume at once. Otherwise the volume starts
                // at 0 and is tweened up; for example, fadeDuration 0.5 with volume 0.8 rises from
                // 0 to 0.8 over half a second.
                if (fadeDuration <= float.Epsilon)
                {
                    audioSource.volume = volume;
                }
                else
                {
                    audioSource.volume = 0;
                    DOTween.To(() => audioSource.volume, (x) => audioSource.volume = x, volume, fadeDuration).SetId(audioClipName);
                }
                // A looping clip that is already playing keeps playing without a restart; a
                // non-looping clip is always started over by Play.
                if (!loop || !audioSource.isPlaying)
                {
                    audioSource.Play();
                }
                audioSource.outputAudioMixerGroup = GetAudioGroup(audioGroup);
            }
            PurgeCompletedAudioSources();
            // Null here means the clip could not be loaded and no source was made.
            return audioSource;
        }

        public void FadeVolumeOnClipTo(string audioClipName, float fadeDuration, float volume)
        {
            DOTween.Kill(audioClipName, true);
            var audioSource = GetExistingAudioSource(audioClipName);
            if (audioSource != null)
            {
                DOTween.To(() => audioSource.volume, (x) => audioSource.volume = x, volume, fadeDuration).SetId(audioClipName);
            }
            else
            {
                Log.Info(this, "Failed to fade audio clip {0}. Could not find audio souce with clip", audioClipName);
            }
        }

        public void StopClip(string audioClipName, float fadeDuration = 0f)
        {
            DOTween.Kill(audioClipName, true);

            var audioSource = GetExistingAudioSource(audioClipName);
            if (audioSource != null)
            {
                if (fadeDuration <= float.Epsilon)
                {
                    RemoveAudioSource(audioSource);
                }
                else
                {
                    DOTween.To(() => audioSource.volume, (x) => audioSource.volume = x, 0f, fadeDuration).OnComplete(() => RemoveAudioSource(audioSource)).SetId(audioClipName);
                }
            }
        }

        public void PauseClip(string audioClipName)
        {
            // Uses GetAudioSource, so pausing or resuming a clip that has no source loads it and
            // adds a new, unplayed source.
            var audioSource = GetAudioSource(audioClipName);
            if (audioSource != null)
            {
                audioSource.Pause();
            }
        }

        public void ResumeClip(string audioClipName)
        {
            var audioSource = GetAudioSource(audioClipName);
            if (audioSource != null)
            {
                audioSource.UnPause();
            }
        }

        private AudioMixerGroup GetAudioGroup(AudioGroups audioGroupName)
        {
            // The enum value's name is the search path, and only the first matching group is used.
            var groups = AudioMixer.FindMatchingGroups(audioGroupName.ToString());
            return groups[0];
        }

        private AudioClip GetAudioClip(string audioClipName)
        {
            AudioClip audioClip = null;
            // The clip is returned only if the load promise ran this callback before Then
            // returned; otherwise audioClip is still null.
            AssetModel.LoadAsset<AudioClip>(AudioBundleName + "/" + audioClipName, false, true).Then(Lambda((AudioClip ac) => { audioClip = ac; }));
            return audioClip;
        }

        private AudioSource GetExistingAudioSource(string audioClipName)
        {
            if (!AudioSources.ContainsKey(audioClipName)) return null;

            var audioSource = AudioSources[audioClipName];
            return audioSource;
        }

        private AudioSource GetAudioSource(string audioClipName)
        {
            AudioSource audioSource = GetExistingAudioSource(audioClipName);
            if (audioSource == null)
            {
                var audioClip = GetAudioClip(audioClipName);
                if (audioClip != null)
                {
                    audioSource = gameObject.AddComponent<AudioSource>();
                    audioSource.clip = audioClip;
                    audioSource.playOnAwake = false;
                    AudioSources.Add(audioClipName, audioSource);
                }
                else
                {
                    Log.Warn(this, "Failed to load audio file: {0} from bundle: {1}", audioClipName, AudioBundleName);
                }
            }

            return audioSource;
        }

        private void PurgeCompletedAudioSources()
        {
            // Keys are gathered first and removed afterwards because removing from a dictionary
            // while enumerating it throws.
            var purged = new List<string>();

            var kvps = AudioSources;
            foreach (var kvp in kvps)
            {
                if (AudioSourcePlaybackCompleted(kvp.Value))
                {
                    Destroy(kvp.Value);
                    purged.Add(kvp.Key);
                }
            }

            foreach (var key in purged)
            {
                AudioSources.Remove(key);
            }
        }

        private void RemoveAudioSource(AudioSource audioSource)
        {
            // Removes the entry under the clip's asset name, not under the key the caller passed
            // in.
            AudioSources.Remove(audioSource.clip.name);
            Destroy(audioSource);
        }

        private bool AudioSourcePlaybackCompleted(AudioSource audioSource)
        {
            // A paused source is not playing but keeps its sample position, so the timeSamples
            // check keeps paused clips from being purged; looping sources are never purged here.
            return audioSource != null && !audioSource.loop && !audioSource.isPlaying && audioSource.timeSamples == 0;
        }
    }
}
