/*
 * Holds a click sound path and the audio model used to play it, so a button can play the clip on
 * demand. Initialize must receive a non-null model before PlaySound can do anything; otherwise
 * both methods only log a warning.
 */
using System;
using SelneTia.JalraTo.Audio;
using SelneTia.Framework.Audio;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class CashmanButtonSound
    {
        public bool EnableSoundClick;
        [SoundPath]
        public string SoundClip;
        private CashmanAudioModel CashmanAudioModel { get; set; }

        public void Initialize(CashmanAudioModel cashmanAudioModel)
        {
            if (cashmanAudioModel != null)
            {
                // A null model keeps any model stored by an earlier call.
                CashmanAudioModel = cashmanAudioModel;
            }
            else
            {
                Log.Warn(this, "button as a null reference in cashmanAudioModel");
            }
        }

        public void PlaySound()
        {
            if (CashmanAudioModel != null)
            {
                // Plays the clip in the Sounds audio group.
                CashmanAudioModel.PlayClip(SoundClip, 0f, false, AudioGroups.Sounds);
            }
            else
            {
                Log.Warn(this, "CashmanAudioModel is null");
            }
        }
    }
}
