/*
 * Wraps an AudioMixer and mutes it by setting its "Volume" parameter to MutedVolume. It remembers
 * the earlier level so that Unmute can restore it, and SetMixer reapplies a mute to a newly
 * assigned mixer.
 */
using UnityEngine.Audio;

namespace SelneTia.Framework.Mvp.Models.Audio.Impl
{
	public class AudioMixerDecorator
	{
		public const string VolumeKey = "Volume";
		public const float MutedVolume = -80;
		private float _defaultVolume;
		public AudioMixerDecorator() { }

		public AudioMixer Mixer { get; private set; }
		public bool IsMuted { get; private set; }

		public void Mute()
		{
			IsMuted = true;
			float volume;
			// The volume > MutedVolume check stops a second Mute from overwriting the saved level
			// with the muted value.
			if (Mixer != null && Mixer.GetFloat(VolumeKey, out volume) && volume > MutedVolume)
			{
				_defaultVolume = volume;
				Mixer.SetFloat(VolumeKey, MutedVolume);
			}
		}

		public void Unmute()
		{
			IsMuted = false;
			if (Mixer != null)
			{
				Mixer.SetFloat(VolumeKey, _defaultVolume);
			}
		}

		public void SetMixer(AudioMixer mixer)
		{
			Mixer = mixer;
			if (IsMuted)
			{
				Mute();
			}
		}
	}
}
