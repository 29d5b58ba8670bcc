using UnityEngine;

namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
	/// <summary>
	/// Volume of a slot's sound along the carousel: the curve picks a point between the two ends of
	/// the range.
	/// </summary>
	public interface IBaseCarouselSlotVolumeData
	{
		AnimationCurve VolumeCurve { get; }

		Vector2 VolumeRange { get; }
	}
}
