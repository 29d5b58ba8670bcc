/*
 * Serializable per-type audio entry. It holds the lookup key, a clip name picked from the Sounds
 * constants, a volume range and curve, a looping flag, a focal trigger range and fade durations,
 * each exposed through a read-only property.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
    public abstract class BaseCashmanSlotAudioData<T> : ICarouselSlotAudioData<T>, IBaseCarouselSlotAudioData, IBaseCarouselSlotVolumeData
    {
        [SerializeField]
        protected T Type;

        [SerializeField]
        [PopupFromClassConsts(typeof(SelneTia.JalraTo.Audio.Sounds))]
        protected string _audioClipName;
        /// <summary>
        /// x is the volume at curve output 0 and y the volume at output 1, as read by
        /// BaseCashmanSlotAudioSettings.GetVolumeForCarouselPercentage.
        /// </summary>
        [SerializeField] 
        protected Vector2 _volumeRange;
        [SerializeField] 
        protected AnimationCurve _volumeCurve;
        [SerializeField] 
        protected bool _soundLoops;
        [SerializeField]
        protected Vector2 _focalTriggerRange;
        [SerializeField]
        protected float _fadeInDuration;
        [SerializeField]
        protected float _fadeOutDuration;

        public T GetLookupTypeValue => Type;
        public string AudioClipName => _audioClipName;
        public AnimationCurve VolumeCurve => _volumeCurve;
        public Vector2 VolumeRange => _volumeRange;
        public bool SoundLoops => _soundLoops;
        public Vector2 FocalTriggerRange { get { return _focalTriggerRange; } }
        public float FadeInDuration { get { return _fadeInDuration; } }
        public float FadeOutDuration { get { return _fadeOutDuration; } }

    }
}
