/*
 * Abstract base for this carousel's slot mediators. It ties the generic mediator to its slot and
 * tile types and finds volume data by the mediator's Type. Both constructors leave Type as
 * Undefined for subclasses to set, and HasVolumeDataForType reads from whichever settings object
 * the mediator was built with.
 */
using System;
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Carousel.Audio.Generic;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Data;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Carousel
{
    public abstract class CashManSlotMediator : CarouselSlotMediator<CashManCarouselSlotTile, CashManCarouselBaseTileView>
    {
        /// <summary>
        /// Kinds of slot mediator; Undefined is the value until a subclass sets Type.
        /// </summary>
        public enum MediatorType
        {
            Undefined = 0,
            LightningLink = 1,
            CashmanFever = 2,
            CashmanCraze = 3,
            FastCash = 4,
            LibertyLink = 5,
            MapProgression = 6,
            MightyCash = 7,
            MightyCashDoubleUp = 8,
            JackpotWishes = 9
        }

        public MediatorType Type;
        protected CashmanMediatorVolumeSettings VolumeSettings;
       
        public CashManSlotMediator(CashmanMediatorVolumeSettings mediatorVolumeSettings)
        {
            VolumeSettings = mediatorVolumeSettings;
            Type = MediatorType.Undefined;
        }

        protected CashmanMediatorAudioSettings AudioSettings;

        /// <summary>
        /// For mediators whose sound comes from the audio settings (clip, volume curve) instead of
        /// the volume settings.
        /// </summary>
        public CashManSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings)
        {
            AudioSettings = mediatorAudioSettings;
            Type = MediatorType.Undefined;
        }

        protected override bool HasVolumeDataForType(out IBaseCarouselSlotVolumeData volumeData)
        {
            // Audio settings take precedence when present, and the lookup succeeds only if they
            // return data for Type. Otherwise the volume settings decide.
            if (AudioSettings != null)
            {
                volumeData = AudioSettings.TryAndGetData(Type);
                return volumeData != null;
            }
            return VolumeSettings.TryAndGetData(Type, out volumeData);
        }
    }
}
