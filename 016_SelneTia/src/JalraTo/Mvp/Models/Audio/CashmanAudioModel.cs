/*
 * Plays, fades, stops, pauses and resumes clips named by path, giving each pair of path and group
 * id its own AudioSource component on the shared GameObject. AudioSourcesByGroup holds those
 * sources: GetAudioSource creates them on demand, and StopClip, PurgeCompletedAudioSources and
 * KillAllSounds destroy them. Every volume fade is a DOTween tween whose id is built from the same
 * path and group id, so each call first kills any running tween for that pair before starting its
 * own. Mixer muting and lobby-music control sit on top of these calls and the base manager.
 */
using DG.Tweening;
using SelneTia.JalraTo.Audio;
using SelneTia.CyleBex.Core.Logging;
using AudioGroups = SelneTia.Framework.Audio.AudioGroups;
using SelneTia.Framework.Mvp.Models.Audio;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Audio;

namespace SelneTia.JalraTo.Mvp.Models.Audio
{
    public class CashmanAudioModel : CashmanAudioManager, IMixerModel
    {
        public event Action<bool> MuteAllAudioToggled;


        /// <summary>
        /// Filled lazily by the AudioMixer property and stays null until it is first read.
        /// </summary>
        private AudioMixer _audioMixer;

        /// <summary>
        /// The outer key is the clip path and the inner key is the caller's group id; each inner
        /// entry is one AudioSource. Using group ids 0 and 1 for the same path, for example, gives
        /// two sources that can play the clip at once.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, AudioSource>> AudioSourcesByGroup =
            new Dictionary<string, Dictionary<int, AudioSource>>();

        protected override AudioMixer AudioMixer
        {
            get
            {
                // Resources.Load yields null when no asset is found, and Unity's null check also
                // treats a destroyed mixer as null. A failed load is therefore retried on the next
                // read instead of being remembered.
                if (_audioMixer == null)
                {
                    _audioMixer = Resources.Load<AudioMixer>("AudioMixer");
                }
                return _audioMixer;
            }
        }

        public override void KillAllSounds()
        {
            // Each source's tween is killed before the component is destroyed, so no tween goes on
            // writing to a destroyed source's volume.
            foreach (var audioSourceAndIdByClip in AudioSourcesByGroup.Values)
            {
                if (audioSourceAndIdByClip == null)
                {
                    continue;
                }

                foreach (var audioSourceAndIdPair in audioSourceAndIdByClip)
                {
                    var audioSource = audioSourceAndIdPair.Value;
                    if (audioSource == null)
                    {
                        continue;
                    }

                    string clipPath;
                    // The tween id needs the path, which is recovered from the clip name through
                    // the cache that PlayClip fills. A source whose clip name was never cached is
                    // still destroyed, but no tween is killed for it.
                    if (audioSource.clip != null && TryGetClipPath(audioSource.clip.name, out clipPath))
                    {
                        DOTween.Kill(GetClipTweenId(clipPath, audioSourceAndIdPair.Key));
                    }

                    UnityEngine.Object.Destroy(audioSource);
                }
            }

            // Clearing after the loops, instead of removing entries inside them, avoids changing
            // the dictionary while it is being enumerated.
            AudioSourcesByGroup.Clear();
        }

        #region MVP Model

        public bool AreAllMixersMuted()
        {
            // Reports only the sounds flag; the music flag that MuteAllMixers also sets is not
            // consulted.
            return MutedSounds.Value;
        }

        public void MuteAllMixers()
        {
            SetAndStoreMusicMuted(true);
            SetAndStoreSoundsMuted(true);
        }

        public void UnmuteAllMixers()
        {
            SetAndStoreMusicMuted(false);
            SetAndStoreSoundsMuted(false);
        }

        /// <summary>
        /// This method and the next two ignore mixerName, and each acts on music and sounds
        /// together.
        /// </summary>
        public bool IsMixerMuted(string mixerName)
        {
            return AreAllMixersMuted();
        }

        public void MuteMixer(string mixerName)
        {
            MuteAllMixers();
        }

        public void UnmuteMixer(string mixerName)
        {
            UnmuteAllMixers();
        }

        #endregion

        #region AudioManager

        public override AudioSource PlayClip(string audioClipPath, float fadeDuration = 0.0f, bool loop = false,
            AudioGroups audioGroup = AudioGroups.Sounds, float volume = 1.0f, int audioSourceClipGroupId = 0, double dspSchedulePlayTime = -1)
        {
            // Caching the path under its clip name lets RemoveAudioSource and KillAllSounds later
            // map a source's clip back to this path.
            CashmanAudioManager.CacheClipPathToName(audioClipPath);

            string clipTweenId = GetClipTweenId(audioClipPath, audioSourceClipGroupId);

            // Killing with complete set to true first jumps any running tween to its end. If that
            // tween was a StopClip fade-out, its OnComplete runs and removes the old source, so
            // GetAudioSource below builds a fresh one.
            DOTween.Kill(clipTweenId, true);

            AudioSource audioSource = GetAudioSource(audioClipPath, audioSourceClipGroupId);
            if (audioSource != null)
            {
                audioSource.loop = loop;

                // A duration at or below float.Epsilon, including zero and negatives, sets the
                // volume at once. Otherwise the source starts silent and fades up; for example,
                // fadeDuration 0.5 with volume 0.8 ramps from 0 to 0.8 over half a second.
                if (fadeDuration <= float.Epsilon)
                {
                    audioSource.volume = volume;
                }
                else
                {
                    audioSource.volume = 0.0f;
                    DOTween.To(() => audioSource.volume, x => audioSource.volume = x, volume, fadeDuration).SetId(clipTweenId);
                }

                // A non-looping clip always restarts. A looping clip that is already playing keeps
                // going, so repeating the call only updates loop, volume and mixer group.
                if (!loop || !audioSource.isPlaying)
                {
                    // The default of -1 is always at or below the current DSP time, so the clip
                    // plays now; a future DSP time schedules the start instead.
                    if (dspSchedulePlayTime <= AudioSettings.dspTime)
                    {
                        audioSource.Play();
                    }
                    else
                    {
                        audioSource.PlayScheduled(dspSchedulePlayTime);
                    }
                }

                // The mixer group is applied on every call, even when the looping branch skipped
                // Play.
                audioSource.outputAudioMixerGroup = GetAudioGroup(audioGroup);
            }

            // Runs at the end of every PlayClip, so finished sources are cleaned up only as new
            // sounds are played.
            PurgeCompletedAudioSources();
            return audioSource;
        }

        private string GetClipTweenId(string audioClipPath, int audioSourceClipGroupId)
        {
            // Joins the two values with no separator; for example, path "audio/Touch To Spin" with
            // group 2 gives "audio/Touch To Spin2".
            return string.Format("{0}{1}", audioClipPath, audioSourceClipGroupId);
        }

        /// <summary>
        /// Fades only a source that already exists, starting from its current volume. When the pair
        /// has no source it returns false and logs a warning.
        /// </summary>
        public override bool FadeVolumeOnClipTo(string audioClipPath, float fadeDuration, float volume, int audioSourceClipGroupId = 0)
        {
            string clipTweenId = GetClipTweenId(audioClipPath, audioSourceClipGroupId);
            DOTween.Kill(clipTweenId, true);

            AudioSource audioSource = GetExistingAudioSource(audioClipPath, audioSourceClipGroupId);
            if (audioSource != null)
            {
                DOTween.To(() => audioSource.volume, x => audioSource.volume = x, volume, fadeDuration)
                            .SetId(clipTweenId);
            }
            else
            {
                LogFailedToLoadAudioWarning(audioClipPath);
                return false;
            }
            return true;
        }

        public override void StopClip(string audioClipPath, float fadeDuration = 0.0f, int audioSourceClipGroupId = 0)
        {
            string clipTweenId = GetClipTweenId(audioClipPath, audioSourceClipGroupId);

            DOTween.Kill(clipTweenId, true);

            AudioSource audioSource = GetExistingAudioSource(audioClipPath, audioSourceClipGroupId);

            if (audioSource != null)
            {
                // An immediate stop destroys the component at once. A fade tweens the volume to
                // zero and only then removes the source, under the same tween id, so a later
                // PlayClip or StopClip on the pair completes the fade and triggers that removal
                // first.
                if (fadeDuration <= float.Epsilon)
                {
                    RemoveAudioSource(audioSource, audioSourceClipGroupId);
                }
                else
                {
                    DOTween.To(() => audioSource.volume, x => audioSource.volume = x, 0.0f, fadeDuration).OnComplete(() =>
                    {
                        RemoveAudioSource(audioSource, audioSourceClipGroupId);
                    })
                    .SetId(clipTweenId);
                }
            }
        }

        public override void PauseClip(string audioClipPath, int audioSourceClipGroupId = 0)
        {
            // Uses GetAudioSource, so pausing or resuming a pair that has no source creates and
            // caches a new, unplayed source for the clip.
            AudioSource audioSource = GetAudioSource(audioClipPath, audioSourceClipGroupId);
            if (audioSource != null)
            {
                audioSource.Pause();
            }
        }

        public override void ResumeClip(string audioClipPath, int audioSourceClipGroupId = 0)
        {
            AudioSource audioSource = GetAudioSource(audioClipPath, audioSourceClipGroupId);
            if (audioSource != null)
            {
                audioSource.UnPause();
            }
        }

        private AudioSource GetExistingAudioSource(string audioClipPath, int audioSourceClipGroupId)
        {
            Dictionary<int, AudioSource> audioSourcesByGroup = null;
            if (AudioSourcesByGroup.TryGetValue(audioClipPath, out audioSourcesByGroup))
            {
                AudioSource audioSource = null;
                // Returns null when either the path or the group id has no entry.
                if (audioSourcesByGroup.TryGetValue(audioSourceClipGroupId, out audioSource))
                {
                    return audioSource;
                }
            }

            return null;
        }

        private AudioSource GetAudioSource(string audioClipPath, int audioSourceClipGroupId)
        {

            AudioSource audioSource = GetExistingAudioSource(audioClipPath, audioSourceClipGroupId);
            if (audioSource == null)
            {
                AudioClip audioClip = GetAudioClip(audioClipPath);
                if (audioClip != null)
                {
                    // Each new source is a further component on the same GameObject. playOnAwake
                    // is cleared so nothing sounds until PlayClip calls Play.
                    audioSource = GameObject.AddComponent<AudioSource>();
                    audioSource.clip = audioClip;
                    audioSource.playOnAwake = false;
                    CacheNewAudioSource(audioClipPath, audioSource, audioSourceClipGroupId);
                }
                else
                {
                    LogFailedToLoadAudioWarning(audioClipPath);
                }
            }
            return audioSource;
        }

        /// <summary>
        /// Dictionary.Add throws if the group id is already present, so callers add a source only
        /// after GetExistingAudioSource found none for the pair.
        /// </summary>
        private void CacheNewAudioSource(string audioClipPath, AudioSource audioSource, int audioSourceClipGroupId)
        {
            Dictionary<int, AudioSource> audioSourcesByGroup = null;
            if (!AudioSourcesByGroup.TryGetValue(audioClipPath, out audioSourcesByGroup))
            {
                audioSourcesByGroup = new Dictionary<int, AudioSource>();
                AudioSourcesByGroup.Add(audioClipPath, audioSourcesByGroup);
            }

            audioSourcesByGroup.Add(audioSourceClipGroupId, audioSource);
        }

        private void PurgeCompletedAudioSources()
        {
            // Keys are collected first and removed after the inner loop, because removing during
            // enumeration would throw; the list is reused for each clip path. Outer entries stay
            // in place even when every source in them was removed.
            var toBeRemovedGroupIdKeys = new List<int>();
            foreach (var audioSourceByGroupPair in AudioSourcesByGroup)
            {
                toBeRemovedGroupIdKeys.Clear();
                foreach (var audioSourceByGroup in audioSourceByGroupPair.Value)
                {
                    AudioSource audioSource = audioSourceByGroup.Value;
                    if (AudioSourcePlaybackCompleted(audioSource))
                    {
                        UnityEngine.Object.Destroy(audioSource);
                        toBeRemovedGroupIdKeys.Add(audioSourceByGroup.Key);
                    }
                }

                foreach (int groupIdKey in toBeRemovedGroupIdKeys)
                {
                    audioSourceByGroupPair.Value.Remove(groupIdKey);
                }
            }
        }

        /// <summary>
        /// Each failed lookup logs a warning and returns without destroying the source. The group
        /// id is used as given, while the path is recovered from the clip's name.
        /// </summary>
        private void RemoveAudioSource(AudioSource audioSource, int audioSourceClipGroupId)
        {
            Dictionary<int, AudioSource> audioSourcesByClipGroup = null;

            if (audioSource == null)
            {
                Log.Warn(this, "Audio source is null - cannot remove audio source!");
                return;
            }

            if (audioSource.clip == null)
            {
                Log.Warn(this, "AudioSource.clip property is null - cannot remove audio source!");
                return;
            }

            string clipPath;
            if (!TryGetClipPath(audioSource.clip.name, out clipPath))
            {
                Log.Warn(this, "Cannot find clipPath for audioSource.clip.name: " + audioSource.clip.name);
                return;
            }

            if (!AudioSourcesByGroup.TryGetValue(clipPath, out audioSourcesByClipGroup))
            {
                Log.Warn(this, "Cannot find clipGroup for clipPath: " + clipPath);
                return;
            }

            audioSourcesByClipGroup.Remove(audioSourceClipGroupId);

            // Dropping the emptied outer entry means a path keeps an entry only while it still has
            // a source.
            if (audioSourcesByClipGroup.Count == 0)
            {
                AudioSourcesByGroup.Remove(clipPath);
            }

            UnityEngine.Object.Destroy(audioSource);
        }

        #endregion

        #region Global Music

        public void LowerLobbyMusicVolume()
        {
            // Logs the caller's stack so the log shows which code changed the lobby music.
            UnityEngine.Debug.LogFormat("Lowering Lobby Music:\n{0}", UnityEngine.StackTraceUtility.ExtractStackTrace());
            // Fades every path in Sounds.AllLobbyMusic over one second to the base class's
            // BackgroundVolumeLevel; RaiseLobbyMusicVolume brings them back to 1.0.
            FadeVolumeOnClipsTo(Sounds.AllLobbyMusic, 1.0f, BackgroundVolumeLevel);
        }

        public void RaiseLobbyMusicVolume()
        {
            UnityEngine.Debug.LogFormat("Raising Lobby Music:\n{0}", UnityEngine.StackTraceUtility.ExtractStackTrace());
            FadeVolumeOnClipsTo(Sounds.AllLobbyMusic, 1.0f, 1.0f);
        }

        public void PauseLobbyMusic()
        {
            UnityEngine.Debug.LogFormat("Pausing Lobby Music:\n{0}", UnityEngine.StackTraceUtility.ExtractStackTrace());
            PauseClips(Sounds.AllLobbyMusic);
        }

        public void ResumeLobbyMusic()
        {
            UnityEngine.Debug.LogFormat("Resuming Lobby Music:\n{0}", UnityEngine.StackTraceUtility.ExtractStackTrace());
            ResumeClips(Sounds.AllLobbyMusic);
        }
        #endregion

    }
}
