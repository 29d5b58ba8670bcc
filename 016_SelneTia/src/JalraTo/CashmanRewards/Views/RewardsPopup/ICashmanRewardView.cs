namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup
{
	/// <summary>
	/// A reward view that may be in the middle of collecting.
	/// </summary>
	public interface ICashmanRewardView
	{
		bool IsCollectionInProgress { get; }
	}
}
