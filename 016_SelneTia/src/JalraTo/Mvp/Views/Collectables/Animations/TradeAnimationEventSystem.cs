/*
 * Trade animation event system that also switches the Animator between a box layer and a coins
 * layer. Both layer indices are looked up by name on every access.
 */
using SelneTia.JalraTo.Mvp.Views.Animations;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{
	public sealed class TradeAnimationEventSystem : AbstractAnimationEventSystem<TradeAnimationTrigger>
	{
		private const string BoxLayerName = "Box_Trade";
		private const string CoinsLayerName = "Coins_Trade";


		private int BoxLayerIndex
		{
			get
			{
				return Animator.GetLayerIndex(BoxLayerName);
			}
		}
		private int CoinsLayerIndex
		{
			get
			{
				return Animator.GetLayerIndex(CoinsLayerName);
			}
		}

		public void SetWeightsForRewardType(bool isCoinsOnly)
		{
			// The weights are complementary: coins-only sets box to 0 and coins to 1, and every
			// other case sets box to 1 and coins to 0.
			float boxLayerWeight = isCoinsOnly ? 0f : 1f;
			float coinsLayerWeight = 1f - boxLayerWeight;

			Animator.SetLayerWeight(BoxLayerIndex, boxLayerWeight);
			Animator.SetLayerWeight(CoinsLayerIndex, coinsLayerWeight);
		}

	}
}
