namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// The carousel animations a ShowCaseAnimationMask switches on.
	/// </summary>
	public enum CarouselAnimationTypes
	{
		AutomaticShowFirstTime,
		AutomaticShowNotFirstTime,
		AnimationOnShow,
		AnimationOnHide
	}
}
