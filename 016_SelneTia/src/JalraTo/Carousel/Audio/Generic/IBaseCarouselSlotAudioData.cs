using UnityEngine;

namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
	/// <summary>
	/// The sound a slot plays: clip, volume along the carousel, looping, the range in which it is
	/// in focus and its fades.
	/// </summary>
	public interface IBaseCarouselSlotAudioData
	{
		string AudioClipName { get; }
		AnimationCurve VolumeCurve { get; }
		Vector2 VolumeRange { get; }
		bool SoundLoops { get; }
		Vector2 FocalTriggerRange { get; }
		float FadeInDuration { get; }
		float FadeOutDuration { get; }
	}
}
