/*
 * Holds the outcome of one trade as read-only values: the album, the traded box tier, a separate
 * coin-reward tier and the coin amount.
 */
namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    using SelneTia.CyleBex.Domains.Collectables;

    public class TradeResult
    {
        private readonly IBoxTier _boxTier;
        private readonly long _coinReward;
        private readonly IAlbum _album;
        private readonly IBoxTier _coinRewardTier;

        public TradeResult(IAlbum album, IBoxTier boxTier, IBoxTier coinRewardTier, long coinReward)
        {
            _album = album;
            _boxTier = boxTier;
            _coinRewardTier = coinRewardTier;
            _coinReward = coinReward;
        }

        public IAlbum Album => _album;

        public IBoxTier BoxTier => _boxTier;

        public long CoinReward => _coinReward;

        /// <summary>
        /// Multiplier and CoinRewardTier are read from the stored coin-reward tier on each access,
        /// not copied when the result is built.
        /// </summary>
        public long Multiplier => _coinRewardTier.Multiplier.Value;

        public int CoinRewardTier => _coinRewardTier.Id;
    }
}
