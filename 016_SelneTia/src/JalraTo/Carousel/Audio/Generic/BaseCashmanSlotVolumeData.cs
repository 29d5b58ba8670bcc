/*
 * Serialized entry that pairs a lookup key with a volume range and a curve. The settings class
 * keys its dictionary on the key and lerps across the range by the curve's value.
 */
using SelneTia;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
	public abstract class BaseCashmanSlotVolumeData<T> : IBaseCarouselSlotVolumeData, ICarouselSlotVolumeData<T>
	{
		[SerializeField]
		T						Type;

		[SerializeField]
		Vector2					_volumeRange;

		[SerializeField]
		AnimationCurve 			_volumeCurve;

		public T GetLookupTypeValue
		{
			get { return Type; }
		}

		public AnimationCurve VolumeCurve 
		{
			get { return _volumeCurve; }
		}
		
		public Vector2 VolumeRange
		{
			get { return _volumeRange; }
		}
	}
}
