namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// A tile held by a carousel slot, with its footprint in grid cells.
	/// </summary>
	public interface ICarouselTile : ICarouselRenderableComponent
	{
		int Width { get; }

		int Height { get; }

		void UpdateStatus();
	}
}
