namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// A component the carousel switches off while its tile is out of view.
	/// </summary>
	public interface ICullable
	{
		bool IsActive { get; set; }
	}
}
