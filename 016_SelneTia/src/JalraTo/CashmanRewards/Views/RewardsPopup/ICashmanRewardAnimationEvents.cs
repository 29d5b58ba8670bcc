namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup
{
	/// <summary>
	/// What the reward popup's animation events call on the view that owns the animation.
	/// </summary>
	public interface ICashmanRewardAnimationEvents
	{
		void OnCollectAnimationComplete();

		void TriggerCoinBurst();

		void UpdateMultiplierText();

		void BeginShowingCoinCountText();
	}
}
