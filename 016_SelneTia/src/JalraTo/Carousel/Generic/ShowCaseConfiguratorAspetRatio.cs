namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// The screen shapes the carousel keeps its own layout for; any other shape takes the nearest.
	/// </summary>
	public enum ShowCaseConfiguratorAspetRatio
	{
		Aspect4by3,
		Aspect5by4,
		Aspect16by10,
		Aspect16by9,
		AspectOthers
	}
}
