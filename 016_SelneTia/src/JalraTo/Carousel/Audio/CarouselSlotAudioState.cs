/*
 * Mutable record of an audio state, a clip name, a volume and a duration. None is the state's
 * default.
 */
namespace SelneTia.JalraTo.Carousel.Audio
{
	public class CarouselSlotAudioState
	{
		public enum State
		{
			None,
			Play,
			Stop,
			Fade,
		}

		public State	state;
		public string	clipName;
		public float	volume;
		public float	duration;
	}
}
