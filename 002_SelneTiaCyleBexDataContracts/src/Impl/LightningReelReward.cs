/*
 * Reads one centre-reel reward. The trigger flag defaults to false when absent, and the same whole
 * object is passed to Reward.Create, so the reward's fields sit beside the flag instead of in a
 * sub-object.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class LightningReelReward : ILightningReelReward, IJSonReadable
	{
		private const string TriggerSideReelsKey = "triggers_side_reels";

		public bool TriggerSideReels { get; private set; }
		public IReward Item { get; private set; }

		public void Read(IJSonObject input)
		{
			if (input.Contains(TriggerSideReelsKey))
			{
				TriggerSideReels = input[TriggerSideReelsKey].BooleanValue;
			}

			Item = Reward.Create(input);
		}
	}
}
