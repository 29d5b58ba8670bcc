using UnityEngine;
using UnityEngine.Audio;

namespace SelneTia.Framework.Mvp.Models.Audio.Impl
{
	/// <summary>
	/// A clip set up in the scene, played through the audio manager that registers itself on
	/// Awake.
	/// </summary>
	public class AudioComponent : MonoBehaviour, IAudioComponent
	{
		private static IAudioManager _audioManager;

		[SerializeField] private AudioClip _clip;
		[SerializeField] private AudioMixer _mixer;
		[SerializeField] private AudioScheme _scheme = new AudioScheme();

		public AudioClip Clip { get { return _clip; } }
		public AudioMixer Mixer { get { return _mixer; } }
		public AudioScheme Scheme { get { return _scheme; } }

		public static void SetAudioManager(IAudioManager audioManager)
		{
			_audioManager = audioManager;
		}
	}
}
