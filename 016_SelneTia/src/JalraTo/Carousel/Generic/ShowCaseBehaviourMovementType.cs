namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// How the carousel treats a scroll past its ends: free, springing back, or stopped at the edge.
	/// </summary>
	public enum ShowCaseBehaviourMovementType
	{
		Unclamped,
		Elastic,
		Clamped
	}
}
