/*
 * Audio model that is also an IAudioManager and signals mute-all toggles.
 */
using System;
using UnityEngine.Audio;

namespace SelneTia.Framework.Mvp.Models.Audio
{
    public interface IAudioModel : IModel, IAudioManager
    {
        event Action<bool> MuteAllAudioToggled;
    }
}
