namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
	/// <summary>
	/// Audio data kept under a lookup type.
	/// </summary>
	public interface ICarouselSlotAudioData<T>
	{
		T GetLookupTypeValue { get; }
	}
}
