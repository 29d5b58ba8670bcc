using System;
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Carousel.Audio.Generic;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Data;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Carousel
{
    /// <summary>
    /// Base mediator whose volume data is chosen by its Type.
    /// </summary>
    public abstract class CashManSlotMediator : CarouselSlotMediator<CashManCarouselSlotTile, CashManCarouselBaseTileView>
    {
        public enum MediatorType
        {
            Undefined = 0,
            LightningLink = 1
        }

        public MediatorType Type;
        protected CashmanMediatorVolumeSettings VolumeSettings;
       
        public CashManSlotMediator(CashmanMediatorVolumeSettings mediatorVolumeSettings)
        {
            VolumeSettings = mediatorVolumeSettings;
            // Subclasses set their own type after this constructor runs.
            Type = MediatorType.Undefined;
        }

        protected override bool HasVolumeDataForType(out IBaseCarouselSlotVolumeData volumeData)
        {
            return VolumeSettings.TryAndGetData(Type, out volumeData);
        }
    }
}
