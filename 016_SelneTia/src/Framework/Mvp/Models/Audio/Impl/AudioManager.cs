/*
 * Acts as a scene component that registers itself with AudioComponent on Awake and then passes
 * calls through to models. Playback calls (play, one-shot, pause, stop, fades, orphaning a source)
 * go to the IAudioModel. Mute queries and commands for the whole mix or for one named mixer go to
 * the IMixerModel. Both models are resolved through the scene's model locator on each call, and
 * the playback methods return whatever AudioSource the model returns.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace SelneTia.Framework.Mvp.Models.Audio.Impl
{
	public class AudioManager : MonoBehaviour, IAudioManager, IMixerManager
	{
		private IModelLocator _modelLocator;
		
		public AudioManager() { }
		
		#region MonoBehaviour
		private void Awake()
		{
			// AudioComponent is given this manager in Awake, so components can reach it once this
			// object has woken.
			AudioComponent.SetAudioManager(this);
		}
		#endregion
		#region Public Functions
		/// <summary>
		/// Looked up lazily and cached. A null result is looked up again on the next access.
		/// </summary>
		private IModelLocator ModelLocator
		{
			get
			{
				if (_modelLocator == null)
				{
					_modelLocator = FindObjectOfType<ModelLocator>();
				}
				return _modelLocator;
			}
		}
		
		/// <summary>
		/// Resolves the model through the locator on every call rather than caching it, so a model
		/// swapped in the locator is used at once. This needs a ModelLocator in the scene.
		/// </summary>
		protected TModel Get<TModel>() where TModel : class, IModel
		{
			return ModelLocator.Get<TModel>();
		}
		/// <summary>
		/// The optional existingSource is passed to the model unchanged, and the model decides
		/// which source to return.
		/// </summary>
		public AudioSource Play(IAudioComponent component, AudioSource existingSource = null)
		{
			return Get<IAudioModel>().Play(component, existingSource);
		}

		public AudioSource PlayOneShot(IAudioComponent component, AudioSource existingSource = null)
		{
			return Get<IAudioModel>().PlayOneShot(component, existingSource);
		}

		public AudioSource Pause(IAudioComponent component, AudioSource existingSource = null)
		{
			return Get<IAudioModel>().Pause(component, existingSource);
		}

		public AudioSource Stop(IAudioComponent component, AudioSource existingSource = null)
		{
			return Get<IAudioModel>().Stop(component, existingSource);
		}
		public AudioSource FadeOut(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			return Get<IAudioModel>().FadeOut(targetVolume, fadeTime, component, existingSource);
		}
		public AudioSource FadeIn(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null)
		{
			return Get<IAudioModel>().FadeIn(targetVolume, fadeTime, component, existingSource);
		}

		public bool AreAllMixersMuted()
		{
			return Get<IMixerModel>().AreAllMixersMuted();
		}

		public void MuteAllMixers()
		{
			Get<IMixerModel>().MuteAllMixers();
		}

		public void UnmuteAllMixers()
		{
			Get<IMixerModel>().UnmuteAllMixers();
		}

		public bool IsMixerMuted(string mixerName)
		{
			return Get<IMixerModel>().IsMixerMuted(mixerName);
		}

		public void MuteMixer(string mixerName)
		{
			Get<IMixerModel>().MuteMixer(mixerName);
		}

		public void UnmuteMixer(string mixerName)
		{
			Get<IMixerModel>().UnmuteMixer(mixerName);
		}

		public void OrphanAudioSource(AudioSource existingSource)
		{
			Get<IAudioModel>().OrphanAudioSource(existingSource);
		}
		#endregion
	}
}
