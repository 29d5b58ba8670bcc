using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Audio
{
    /// <summary>
    /// Plays, pauses, stops and fades the clip of an audio component, on the given source or on a
    /// new one, which is returned.
    /// </summary>
    public interface IAudioManager
    {
        AudioSource Play(IAudioComponent component, AudioSource existingSource = null);
        AudioSource PlayOneShot(IAudioComponent component, AudioSource existingSource = null);
        AudioSource Pause(IAudioComponent component, AudioSource existingSource = null);
        AudioSource Stop(IAudioComponent component, AudioSource existingSource = null);
        AudioSource FadeOut(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null);
        AudioSource FadeIn(float targetVolume, float fadeTime, IAudioComponent component, AudioSource existingSource = null);

        /// <summary>
        /// Hands a source back; it is destroyed once it has finished playing.
        /// </summary>
        void OrphanAudioSource(AudioSource existingSource);
    }
}
