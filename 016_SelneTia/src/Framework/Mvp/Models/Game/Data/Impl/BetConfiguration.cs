/*
 * Derives bet state from a game's coin denominations: the list of bet amounts, the line bet and
 * multiplier behind a chosen total bet, that line bet's index, and the lowest and highest indices
 * allowed at a level. Init must run first, because every later step reads the stored game and
 * AvailableBets. ChangeTotalBet then finds the line bet, its multiplier, its index and the level's
 * range, in that order, and each step uses the one before. ChangeLevel reruns all of this with the
 * current total.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Data.Impl
{
	public class BetConfiguration: IBetConfiguration
    {
		private IGameConfiguration _game;
        private int _level;

		public BetConfiguration(IGameConfiguration game, int level, long totalBet)
        {
            Init(game, level);
            ChangeTotalBet(totalBet);
        }

        /// <summary>
        /// The bet range a level allows, before any total bet is chosen.
        /// </summary>
        public BetConfiguration(IGameConfiguration game, int level)
        {
            Init(game, level);
            CalculateAvailableBetRange(_game.CoinDenominations, _level);
        }

        public long[] AvailableBets { get; private set; }
        public uint MaxBetLevel { get; private set; }
        public uint MinBetLevel { get; private set; }

        public long TotalBet { get; private set; }
        public long LineBet{ get; private set; }
        public long BetMultiplier { get; private set; }
        public uint BetIndex { get; private set; }

        // setup the available bet levels for the game
		private void Init( IGameConfiguration game, int level )
		{
			_game = game;
            _level = level;
            // AvailableBets keeps the order of the denominations, so BetIndex, MinBetLevel and
            // MaxBetLevel are all positions in the game's CoinDenominations.
            AvailableBets = _game.CoinDenominations.Select( denomination => (long)denomination.Amount ).ToArray();
		}

        public void ChangeLevel( int value )
        {
            _level = value;
            ChangeTotalBet( TotalBet );
        }

        public void ChangeTotalBet (long value)
        {
            TotalBet = value;
            SetLineBet();
            SetBetMultipler();
            // When no denomination matched, LineBet keeps its previous value (0 on first use), so
            // IndexOf returns -1 and the uint cast turns it into 4294967295.
            BetIndex = (uint) Array.IndexOf( AvailableBets, LineBet );
            CalculateAvailableBetRange( _game.CoinDenominations, _level );
        }

		private void SetLineBet()
		{
			foreach ( var d in _game.CoinDenominations )
			{
				// Example: Amount 5 with BetMultiplier 20 gives 100, so a total bet of 100 picks
				// line bet 5; the first matching denomination wins.
				var bet = Convert.ToInt64 ( d.Amount * d.BetMultiplier.Value );
				if ( bet== TotalBet )
				{
                    LineBet = d.Amount;
                    return;
				}
			}
		}

		private void SetBetMultipler(  )
		{
			foreach ( var d in _game.CoinDenominations )
			{
				// The match is by amount, so if two denominations share an amount, the first one's
				// multiplier is used.
				if ( d.Amount  == LineBet)
				{
					BetMultiplier = Convert.ToInt64( d.BetMultiplier.Value );
					return;
				}
			}
		}

        /// <summary>
        /// Only denominations available at this level are considered for min and max.
        /// </summary>
        private void CalculateAvailableBetRange( IEnumerable<ICoinDenomination> coinDenominations, int level )
        {
            ICoinDenomination minValue = null;
            ICoinDenomination maxValue = null;
            foreach ( var denomination in coinDenominations )
			{
                // Skips denominations whose inclusive AvailableFrom..AvailableTo range excludes
                // the level; a 3..7 denomination counts at levels 3 through 7.
                if ( denomination.AvailableFrom > level || denomination.AvailableTo < level )
                    continue;

                if ( minValue == null )
                    minValue = denomination;
                else
                    if ( denomination.Amount < minValue.Amount && denomination.AvailableFrom <= level && denomination.AvailableTo >= level )
                        minValue = denomination;

                if ( maxValue == null)
                    maxValue = denomination;
                else
                    if ( denomination.Amount > maxValue.Amount && denomination.AvailableFrom <= level && denomination.AvailableTo >= level )
                        maxValue = denomination;
			}

            // Throws when no denomination is available at this level, because minValue stays null.
            MinBetLevel = (uint) Array.IndexOf( AvailableBets, minValue.Amount );
            // Both indices are looked up by amount in AvailableBets, so duplicate amounts report
            // the first position.
            MaxBetLevel = (uint) Array.IndexOf( AvailableBets, maxValue.Amount );
        }
	}

}
