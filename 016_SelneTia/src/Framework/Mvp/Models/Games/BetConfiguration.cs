/*
 * Turns a game's coin denominations into an ordered array of bet amounts and tracks positions in
 * that array. It stores the lowest and highest positions allowed at a player level, and the
 * position of the current wager. Every position is found by matching an amount in the array, so
 * the array must be built before any lookup. The total bet is the current amount times the game's
 * bet multiplier.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Games
{
    public class BetConfiguration : IBetConfiguration
    {
        private long[] _availableBets;
        private uint _maxBetLevel;
        private uint _minBetLevel;
        private uint _currentBetIndex;
        private int _betMultiplier;

        /// <summary>
        /// The order matters: AvailableBets has to exist before the level and wager lookups search
        /// it. The multiplier is read once here.
        /// </summary>
        public BetConfiguration(IGameConfiguration game, long wager, int level)
        {
            ParseAvailableBets(game);
            ParseMinimumAndMaximumBetLevels(game, level);
            ParseCurrentBetIndex(wager);
            _betMultiplier = game.BetMultiplier.Value;
        }

        /// <summary>
        /// A bet amount not present in AvailableBets maps to index 0.
        /// </summary>
        public void ChangeCurrentBet(long bet)
        {
            ParseCurrentBetIndex(bet);
        }

        /// <summary>
        /// Recomputes both the minimum and maximum for the new level. The bet list and current
        /// index stay as they are.
        /// </summary>
        public void ChangeMaxBet(IGameConfiguration game, int level)
        {
            ParseMinimumAndMaximumBetLevels(game, level);
        }

        private void ParseAvailableBets(IGameConfiguration game)
        {
            // Array order follows the order in which CoinDenominations enumerates, and later
            // indices refer to this order.
            _availableBets = new long[game.CoinDenominations.Count()];
            int i = 0;
            foreach (ICoinDenomination coin in game.CoinDenominations)
            {
                _availableBets[i] = coin.Amount;
                i++;
            }
        }

        /// <summary>
        /// Only denominations whose inclusive AvailableFrom..AvailableTo range contains the level
        /// can become min or max. Example: 100 (1–10), 500 (5–50), 1000 (20–99) at level 7 gives
        /// min 100 and max 500, so indices 0 and 1.
        /// </summary>
        private void ParseMinimumAndMaximumBetLevels(IGameConfiguration game, int level)
        {
            ICoinDenomination minCoin = null;
            ICoinDenomination maxCoin = null;

            foreach (ICoinDenomination coinConfig in game.CoinDenominations)
            {
                if (minCoin == null || coinConfig.Amount < minCoin.Amount)
                {
                    if (coinConfig.AvailableFrom <= level && coinConfig.AvailableTo >= level)
                    {
                        minCoin = coinConfig;
                    }
                }

                if (maxCoin == null || coinConfig.Amount > maxCoin.Amount)
                {
                    if (coinConfig.AvailableFrom <= level && coinConfig.AvailableTo >= level)
                    {
                        maxCoin = coinConfig;
                    }
                }
            }

            // Indices are found by amount, so if two denominations share an amount, both map to
            // the first.
            _minBetLevel = GetIndexByValue(minCoin.Amount);
            _maxBetLevel = GetIndexByValue(maxCoin.Amount);
        }

        private void ParseCurrentBetIndex(long wager)
        {
            _currentBetIndex = GetIndexByValue(wager);
        }

        /// <summary>
        /// Linear search returning the first index whose amount equals the value. It returns 0 when
        /// nothing matches.
        /// </summary>
        private uint GetIndexByValue(long value)
        {
            for (uint i = 0; i < AvailableBets.Length; i++)
            {
                if (AvailableBets[i] == value)
                {
                    return i;
                }
            }
            return 0;
        }

        public long[] AvailableBets => _availableBets;
        public uint MaxBetLevel => _maxBetLevel;
        public uint MinBetLevel => _minBetLevel;
        public uint CurrentBetIndex => _currentBetIndex;
        public long CurrentBet => AvailableBets[CurrentBetIndex];
        /// <summary>
        /// Example: a current bet of 500 with a multiplier of 20 gives 10000.
        /// </summary>
        public long CurrentTotalBet => CurrentBet * _betMultiplier;
    }
}
