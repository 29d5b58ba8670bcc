/*
 * Coin-reward progression meter. Its Reward is simply the reward_amount that the base class reads
 * into Amount.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CoinsProgressionMeter : ProgressionMeter, IProgressionMeter<long> {
        public long Reward { get { return Amount;} }

        public CoinsProgressionMeter() : base(RewardType.Coins) { }
    }
}
