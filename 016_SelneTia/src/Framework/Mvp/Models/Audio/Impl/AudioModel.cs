/*
 * Plays Unity audio through AudioSource components added to a single runtime GameObject, which
 * Initialize or Reset must create before any play call. Sources for clips whose scheme is
 * persistent are kept in a dictionary keyed by clip name, so later calls find the same source.
 * Other sources are handed back to the caller, who passes them in again on later calls. Each
 * AudioMixer is wrapped in a decorator keyed by the mixer's name, and a global mute flag is
 * applied to those decorators and saved in the persistent store. Play, Pause, Stop, FadeIn and
 * FadeOut first destroy orphaned sources that have finished, then branch on the scheme's
 * Persistent flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using UnityEngine;
using UnityEngine.Audio;

namespace SelneTia.Framework.Mvp.Models.Audio.Impl
{
	public class AudioModel
		: Model, IAudioModel
	{
		/// <summary>
		/// When true, Play skips short, non-looping clips that have no source passed in while all
		/// audio is muted. It is static, so it holds for every instance.
		/// </summary>
		public static bool SmartMute = true;
		/// <summary>
		/// Clip length in seconds below which smart mute applies: a 4.9s clip is skipped and a 5s
		/// clip is played.
		/// </summary>
		public const float SmartMuteCutoffLength = 5f;

		public event Action<bool> MuteAllAudioToggled;

		private GameObject _instance;

		/// <summary>
		/// Persistent sources, keyed by clip name. Dictionary.Add throws on a duplicate key, so
		/// there is at most one entry per name.
		/// </summary>
		private Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
		private Dictionary<string, AudioMixerDecorator> _mixers = new Dictionary<string, AudioMixerDecorator>();
		/// <summary>
		/// Sources handed over through OrphanAudioSource; each one is destroyed once it is no
		/// longer playing.
		/// </summary>
		private List<AudioSource> _orphans = new List<AudioSource>();
		/// <summary>
		/// Global mute flag. It is loaded from the store on Initialize and Reset and written back
		/// by MuteAllMixers and UnmuteAllMixers.
		/// </summary>
		private bool _allMuted;


		/// <summary>
		/// Key in the persistent store; its value is one of the two constants below, and only an
		/// exact match with StoredAudioMutedKey reads back as muted.
		/// </summary>
		public const string StoredAllAudioMutedKey = "AllAudioMuted";
		public const string StoredAudioMutedKey = "true";
		public const string StoredAudioUnmuteKey = "false";

		protected override void Initialize()
		{
			_instance = CreateAudioRuntime();
            InitializeStoredAudioConfiguration();
		}

		/// <summary>
		/// Destroying the GameObject also removes every AudioSource added to it. _mixers is not
		/// cleared, so mixer decorators and their mute state survive a reset. If the store has no
		/// value, _allMuted keeps its previous value.
		/// </summary>
		public override void Reset()
		{
			_sources.Clear();
			_orphans.Clear();
			UnityEngine.Object.Destroy(_instance);

			_instance = CreateAudioRuntime();
			InitializeStoredAudioConfiguration();
		}

		private GameObject CreateAudioRuntime()
		{
			return new GameObject("Audio (Runtime)");
		}

		/// <summary>
		/// The mixer is registered first, so a newly created decorator picks up the global mute
		/// before any sound starts. Persistent clips bypass smart mute and are always started or
		/// resumed.
		/// </summary>
		public AudioSource Play(IAudioComponent component, AudioSource existingSource = null)
		{
			UpdateMixerState(component.Mixer);
			PurgeCompletedOrphanAudioSources();

			if (component.Scheme.Persistent)
			{
				return PlayPersistent(component, existingSource);
			}
			
			if (ShouldSmartMute(component, existingSource))
			{
				return null;
			}

			return PlayInstance(component, existingSource);
		}

		/// <summary>
		/// Neither purges orphans nor applies smart mute.
		/// </summary>
		public AudioSource PlayOneShot(IAudioComponent component, AudioSource existingSource = null)
		{
			UpdateMixerState(component.Mixer);
			return PlayOneShotInstance(component, existingSource);
		}

		public AudioSource Pause(IAudioComponent component, AudioSource existingSource = null)
		{
			PurgeCompletedOrphanAudioSources();

			if (component.Scheme.Persistent)
			{
				return PausePersistent(component, existingSource);
			}

			return PauseInstance(component, existingSource);
		}

		public AudioSource Stop(IAudioComponent component, AudioSource existingSource = null)
		{
			PurgeCompletedOrphanAudioSources();

			if (component.Scheme.Persistent)
			{
				return StopPersistent(component, existingSource);
			}
			
			return StopInstance(component, existingSource);
		}

		public AudioSource FadeIn(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			PurgeCompletedOrphanAudioSources();

			if (component.Scheme.Persistent)
			{
				return FadeInPersistant(targetVolume, fadeTime, component, existingSource);

			}

			return FadeInInstance(targetVolume, fadeTime, component, existingSource);
		}

		public AudioSource FadeOut(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			PurgeCompletedOrphanAudioSources();

			if (component.Scheme.Persistent)
			{
				return FadeOutPersistant(targetVolume, fadeTime, component, existingSource);

			}
			
			return FadeOutInstance(targetVolume, fadeTime, component, existingSource);
		}

		/// <summary>
		/// Three cases. A playing source restarts from the beginning. A paused source (time &gt; 0)
		/// resumes. Anything else, including a new source, is configured from the component and
		/// played. The first two cases keep the clip already on the source.
		/// </summary>
		private AudioSource PlayInstance(IAudioComponent component, AudioSource existingSource = null)
		{
			existingSource = GetAudioSource(existingSource);

			if (existingSource.isPlaying)
			{
				existingSource.Stop();
				existingSource.Play();
			}
			else if (existingSource.time > 0f)
			{
				existingSource.UnPause();
			}
			else
			{
				PlayAudioSource(component, existingSource);
			}

			return existingSource;
		}

		private AudioSource PlayOneShotInstance(IAudioComponent component, AudioSource existingSource = null)
		{
			if (existingSource == null)
			{
				existingSource = GetAudioSource();
				PlayAudioSource(component, existingSource);
			}
			else
			{
				// This layers the component's clip over whatever the source is playing, at the
				// source's current volume. The source's own clip and loop setting are left
				// unchanged.
				existingSource.PlayOneShot(component.Clip, existingSource.volume);
			}

			return existingSource;
		}

		private AudioSource PauseInstance(IAudioComponent component, AudioSource existingSource = null)
		{
			if (existingSource == null)
			{
				if (component != null && component.Clip != null)
				{
					UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be paused as it is null", this, component.Clip.name);
				}
				else
				{
					UnityEngine.Debug.LogWarningFormat("{0} AudioSource (null) cannot be paused as it is null", this);
				}
				return null;
			}

			existingSource.Pause();

			return existingSource;
		}

		private AudioSource StopInstance(IAudioComponent component, AudioSource existingSource = null)
		{
			if (existingSource == null)
			{
				if (component != null && component.Clip != null)
				{
					UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be stopped as it is null", this, component.Clip.name);
				}
				else
				{
					UnityEngine.Debug.LogWarningFormat("{0} AudioSource (null) cannot be stopped as it is null", this);
				}
				return null;
			}

			existingSource.Stop();

			return existingSource;
		}

		private AudioSource FadeOutInstance(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			if (existingSource == null)
			{
				if (component != null && component.Clip != null)
				{
					UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be faded as it is null", this, component.Clip.name);
				}
				else
				{
					UnityEngine.Debug.LogWarningFormat("{0} AudioSource (null) cannot be faded as it is null", this);
				}
				return null;				
			}

			// The source is stopped when the tween completes, whatever the target volume, and its
			// volume stays at the target afterwards.
			existingSource.DOFade(targetVolume, fadeTime).OnComplete(delegate
				{
					existingSource.Stop();
				}
			);
			
			return existingSource;
		}

		private AudioSource FadeInInstance(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			if (existingSource == null)
			{
				UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be fadded as it is null", this, component.Clip.name);
				return null;				
			}

			// The volume is reset to 0 so the fade always starts from silence. The source is not
			// started here, so it must already be playing to be heard.
			existingSource.volume = 0f;
			existingSource.DOFade(targetVolume, fadeTime);			

			return existingSource;
		}
		
		/// <summary>
		/// The clip name is the identifier, so components that share a clip name share one
		/// persistent source. A source passed in takes precedence over the stored one.
		/// </summary>
		private AudioSource PlayPersistent(IAudioComponent component, AudioSource existingSource = null)
		{
			var identifier = component.Clip.name;
			existingSource = GetPersistentAudioSource(identifier, existingSource);

			if (existingSource == null)
			{
				// The new source is registered before it plays, so later Pause, Stop and fade
				// calls can find it by name.
				existingSource = GetAudioSource();
				_sources.Add(identifier, existingSource);
				PlayAudioSource(component, existingSource);
			}
			else if (existingSource.time > 0f)
			{
				existingSource.UnPause();
			}
			else
			{
				// Starts the clip already assigned to the source, without reapplying the
				// component's settings.
				existingSource.Play();
			}

			return existingSource;
		}

		private AudioSource PausePersistent(IAudioComponent component, AudioSource existingSource = null)
		{
			existingSource = GetPersistentAudioSource(component.Clip.name, existingSource);

			if (existingSource == null)
			{
				UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be paused as it is null", this, component.Clip.name);
				return null;
			}

			existingSource.Pause();

			return existingSource;
		}

		private AudioSource FadeInPersistant(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			existingSource = GetPersistentAudioSource(component.Clip.name, existingSource);

			if (existingSource == null)
			{
				UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be fade out as it is null", this, component.Clip.name);
				return null;
			}

			existingSource.volume = 0f;
			existingSource.DOFade(targetVolume, fadeTime);
			

			return existingSource;
		}

		private AudioSource FadeOutPersistant(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			existingSource = GetPersistentAudioSource(component.Clip.name, existingSource);

			if (existingSource == null)
			{
				UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be fade out as it is null", this, component.Clip.name);
				return null;
			}

			existingSource.DOFade(targetVolume, fadeTime).OnComplete(delegate
				{
					existingSource.Stop();
				}
			);

			return existingSource;
		}

		private AudioSource StopPersistent(IAudioComponent component, AudioSource existingSource = null)
		{
			existingSource = GetPersistentAudioSource(component.Clip.name, existingSource);

			if (existingSource == null)
			{
				UnityEngine.Debug.LogWarningFormat("{0} AudioSource ({1}) cannot be stopped as it is null", this, component.Clip.name);
				return null;
			}

			existingSource.Stop();

			return existingSource;
		}

		/// <summary>
		/// Returns the caller's source if one is given. Otherwise it returns the source stored
		/// under the identifier, or null if there is none.
		/// </summary>
		private AudioSource GetPersistentAudioSource(string identifier, AudioSource existingSource)
		{
			if (existingSource == null)
			{
				_sources.TryGetValue(identifier, out existingSource);
			}

			return existingSource;
		}

		public bool AreAllMixersMuted()
		{
			return _allMuted;
		}

		/// <summary>
		/// Mutes only the decorators registered so far; UpdateMixerState mutes mixers registered
		/// later. The flag is persisted before listeners are notified.
		/// </summary>
		public virtual void MuteAllMixers()
		{
			_allMuted = true;

			foreach (var mixer in _mixers.Values)
			{
				mixer.Mute();
			}

			UpdateStoredAudioFlag(_allMuted);

			if (MuteAllAudioToggled != null)
			{
				MuteAllAudioToggled(_allMuted);
			}
		}

		public virtual void UnmuteAllMixers()
		{
			_allMuted = false;

			foreach (var mixer in _mixers.Values)
			{
				mixer.Unmute();
			}
			UpdateStoredAudioFlag(_allMuted);

			if (MuteAllAudioToggled != null)
			{
				MuteAllAudioToggled(_allMuted);
			}
		}

		/// <summary>
		/// The global flag wins. With it off, a name with no decorator reports false.
		/// </summary>
		public bool IsMixerMuted(string mixerName)
		{
			return _allMuted || (_mixers.ContainsKey(mixerName) && _mixers[mixerName].IsMuted);
		}

		public void MuteMixer(string mixerName)
		{
			AudioMixerDecorator mixer;
			if (_mixers.TryGetValue(mixerName, out mixer))
			{
				mixer.Mute();
			}
			else
			{
				// An unknown name gets a decorator here, so the mute is remembered before the real
				// mixer is first played through. UnmuteMixer creates none for unknown names.
				mixer = CreateMixer(mixerName);
				mixer.Mute();
			}
		}

		public void UnmuteMixer(string mixerName)
		{
			AudioMixerDecorator mixer;
			if (_mixers.TryGetValue(mixerName, out mixer))
			{
				mixer.Unmute();
			}
		}

		private AudioMixerDecorator CreateMixer(string mixerName)
		{
			var newMixer = new AudioMixerDecorator();
			_mixers.Add(mixerName, newMixer);

			return newMixer;
		}

		/// <summary>
		/// Called on every play with the component's mixer, keyed by AudioMixer.name. It reattaches
		/// the real mixer each time and only re-mutes when the global flag is set; it never
		/// unmutes.
		/// </summary>
		private void UpdateMixerState(AudioMixer mixer)
		{
			AudioMixerDecorator dec;
			if (_mixers.TryGetValue(mixer.name, out dec) == false)
			{
				dec = CreateMixer(mixer.name);
			}
			dec.SetMixer(mixer);

			if (AreAllMixersMuted())
			{
				dec.Mute();
			}
		}

		public void OrphanAudioSource(AudioSource existingSource)
		{
			PurgeCompletedOrphanAudioSources();

			if (existingSource != null)
			{
				_orphans.Add(existingSource);
			}
		}

		private void PurgeCompletedOrphanAudioSources()
		{
			// The finished sources are copied with ToList before removal, because a list cannot be
			// changed while it is enumerated.
			var doneList = _orphans.Where(audio => audio.isPlaying == false).ToList();

			foreach (var done in doneList)
			{
				_orphans.Remove(done);
				UnityEngine.Object.Destroy(done);
			}
		}

		private void UpdateStoredAudioFlag(bool muted)
		{
			if (muted)
			{
				Get<IPersistentStoreModel> ().AddOrUpdateKeyAndValue (StoredAllAudioMutedKey, StoredAudioMutedKey);
			}
			else
			{
				Get<IPersistentStoreModel>().AddOrUpdateKeyAndValue(StoredAllAudioMutedKey, StoredAudioUnmuteKey);
			}
		}

		private void InitializeStoredAudioConfiguration()
		{
			string storedAudioMutedFlag;
			if (Get<IPersistentStoreModel>().GetValueWithKey(StoredAllAudioMutedKey, out storedAudioMutedFlag))
			{
				_allMuted = storedAudioMutedFlag == StoredAudioMutedKey;
			}
		}

		private bool ShouldSmartMute(IAudioComponent component, AudioSource existingSource = null)
		{
			// Example: all muted, SmartMute true, no source passed, a non-looping 2s clip gives
			// true, and Play returns null. A passed-in source, a looping clip or a 6s clip still
			// plays, muted only through the mixer.
			return _allMuted && SmartMute && existingSource == null && !component.Scheme.Looping && component.Clip.length < SmartMuteCutoffLength;
		}

		private AudioSource GetAudioSource(AudioSource existingSource = null)
		{
			if (existingSource == null)
			{
				existingSource = _instance.AddComponent<AudioSource>();
			}

			return existingSource;
		}

		private void PlayAudioSource(IAudioComponent component, AudioSource existingSource)
		{
			// Routes output to the first group matching "Master". Indexing [0] throws if the mixer
			// has no such group.
			existingSource.outputAudioMixerGroup = component.Mixer.FindMatchingGroups("Master")[0];
			existingSource.clip = component.Clip;
			existingSource.loop = component.Scheme.Looping;
			existingSource.Play();
		}
	}
}
