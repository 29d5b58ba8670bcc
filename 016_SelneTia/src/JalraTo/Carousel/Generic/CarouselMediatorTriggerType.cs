namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// Animation triggers sent to a link-slot mediator.
	/// </summary>
	public enum CarouselMediatorTriggerType
	{
		MightyShuffle
	}
}
