/*
 * Contract for starting a clip from its asset path, with options for fade, looping, audio group,
 * volume, clip group and scheduled start.
 */
namespace SelneTia.JalraTo.Audio
{
    using Framework.Audio;
    using UnityEngine;

    /// <summary>
    /// Plays clips by their asset path.
    /// </summary>
    public interface ICashmanAudioManager
    {
        /// <summary>
        /// Returns the AudioSource that plays the clip; omitting the optional arguments means no
        /// looping, volume 1, fade duration 0 and the Sounds group.
        /// </summary>
        AudioSource PlayClip(string audioClipPath, float fadeDuration = 0f, bool loop = false, AudioGroups audioGroup = AudioGroups.Sounds, float volume = 1f, int audioSourceClipGroupId = 0, double dspSchedulePlayTime = -1);
    }
}
