namespace SelneTia.JalraTo.Carousel.Audio.Generic
{
	/// <summary>
	/// Volume data kept under a lookup type.
	/// </summary>
	public interface ICarouselSlotVolumeData<T>
	{
		T GetLookupTypeValue { get; }
	}
}
