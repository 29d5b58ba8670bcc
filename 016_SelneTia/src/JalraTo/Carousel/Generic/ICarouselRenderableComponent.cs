namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// Something on the carousel that is shown, hidden and marked dirty as it moves in and out of
	/// view: tiles, mediators and the delegates that track their renderers.
	/// </summary>
	public interface ICarouselRenderableComponent
	{
		bool IsDirty { get; set; }

		bool Visible { get; set; }

		void ActivateVisibility(bool value);

		void Initialize();

		void Deinitialize();
	}
}
