namespace SelneTia.Framework.Presenters.Bonuses.Data
{
	/// <summary>
	/// What a segment of the multi-tier wheel awards: a fixed coin win or a jackpot tier.
	/// </summary>
	public enum WheelSegmentType
	{
		Coins,
		Jackpot
	}
}
