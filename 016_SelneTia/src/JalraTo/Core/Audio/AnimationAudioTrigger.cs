/*
 * Plays one of a serialized list of audio settings, picked by index, by passing its fields to the
 * base class's PlayClip.
 */
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Mvp.Views;
using System;
using AudioGroups = SelneTia.Framework.Audio.AudioGroups;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Audio
{
    using Debug = UnityEngine.Debug;
    public class AnimationAudioTrigger : BasicViewBehaviour
    {
        [Serializable]
        public class AudioInfo
        {
            /// <summary>
            /// The inspector offers the constants declared on Sounds as choices.
            /// </summary>
            [PopupFromClassConsts(typeof(Sounds))]
            public string AudioClipName = string.Empty;
            public float FadeDuration;
            public bool Loop;
            public AudioGroups AudioGroup;
            public float Volume = 1f;
            public int AudioSourceClipGroupId;
        }

        /// <summary>
        /// Starts as an empty array, so the bounds check below never sees null before anything is
        /// assigned in the inspector.
        /// </summary>
        public AudioInfo[] AudioInfos = new AudioInfo[0];

        public void PlayAudioInfoIndex(int index)
        {
            Debug.Log("playAudioInfoIndex");
            // An index out of range is logged as an exception, and nothing plays.
            if (index < 0 || index >= AudioInfos.Length) { Debug.LogException(new IndexOutOfRangeException()); return; }

            AudioInfo currentAudioInfo = AudioInfos[index];
            PlayClip(currentAudioInfo.AudioClipName, currentAudioInfo.FadeDuration, currentAudioInfo.Loop, currentAudioInfo.AudioGroup, currentAudioInfo.Volume, currentAudioInfo.AudioSourceClipGroupId);
        }
    }
}
