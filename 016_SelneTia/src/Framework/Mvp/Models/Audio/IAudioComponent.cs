using System;
using UnityEngine;
using UnityEngine.Audio;

namespace SelneTia.Framework.Mvp.Models.Audio
{
    /// <summary>
    /// A clip with the mixer it plays through and how it plays.
    /// </summary>
    public interface IAudioComponent
    {
        AudioClip Clip { get; }
        AudioMixer Mixer { get; }
        AudioScheme Scheme { get; }
    }

    /// <summary>
    /// Persistent clips keep one source per clip name; looping clips loop and are never
    /// smart-muted.
    /// </summary>
    [Serializable]
    public class AudioScheme
    {
        public bool Persistent;
        public bool Looping;
    }
}
