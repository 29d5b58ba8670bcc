/*
 * Value object describing one cashman reward: coins, a bet unlock, or a game, either regular or
 * high roller. Each constructor sets the type and only the fields that type uses. The other fields
 * keep their defaults, 0 or null. ToString prints the type plus the fields belonging to that type.
 */
using System;
using System.Text;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public class CashmanReward : ICashmanReward
    {
        private readonly CashmanRewardType _cashmanRewardType;
        private readonly long _coinAmount;
        private readonly IGameConfiguration _game;
        private readonly IGameTileConfiguration _gameTileConfiguration;

        public CashmanReward(CashmanRewardType type)
        {
            _cashmanRewardType = type;
        }

        public CashmanReward(long coinAmount)
        {
            _cashmanRewardType = CashmanRewardType.COIN_REWARD;
            _coinAmount = coinAmount;
        }

        /// <summary>
        /// Creates a bet-unlock reward; no other field is set.
        /// </summary>
        public CashmanReward(bool bet)
        {
            _cashmanRewardType = CashmanRewardType.BET_UNLOCK_REWARD;            
        }

        /// <summary>
        /// Creates a regular game reward with no tile configuration, so GameTileConfiguration stays
        /// null.
        /// </summary>
        public CashmanReward(IGameConfiguration game)
        {
            _cashmanRewardType = CashmanRewardType.GAME_REWARD;
            _game = game;
        }

        public CashmanReward(IGameConfiguration game, bool isHighRoller, IGameTileConfiguration gameTileConfiguration)
        {
            // The flag chooses between a high roller and a regular game reward. Both carry the
            // game and its tile configuration.
            _cashmanRewardType = isHighRoller ? CashmanRewardType.HLR_GAME_REWARD : CashmanRewardType.GAME_REWARD;
            _game = game;
            _gameTileConfiguration = gameTileConfiguration;
        }

        public CashmanRewardType Type
        {
            get { return _cashmanRewardType; }
        }

        public long CoinAmount
        {
            get { return _coinAmount; }
        }

        public IGameConfiguration Game
        {
            get { return _game; }
        }

        public IGameTileConfiguration GameTileConfiguration
        {
            get { return _gameTileConfiguration; }
        }

        public override string ToString()
        {
            var sb = new StringBuilder("Type:" + Type);
            // Example: a coin reward of 500 prints "Type:COIN_REWARD CoinValue:500". Game rewards
            // add the game's id and display name, so Game must be set for those types.
            switch (Type)
            {
                case CashmanRewardType.COIN_REWARD:
                    sb.AppendFormat(" CoinValue:{0}", _coinAmount);
                    break;
                case CashmanRewardType.BET_UNLOCK_REWARD:
                    break;
                case CashmanRewardType.GAME_REWARD:                
                case CashmanRewardType.HLR_GAME_REWARD:
                    sb.AppendFormat(" GameId:{0} Name:{1}", Game.GameId, Game.DisplayName);
                    break;
                default:
                    // Any type not handled above, such as one passed to the type-only constructor,
                    // throws here.
                    throw new ArgumentOutOfRangeException();
            }
            return sb.ToString();
        }
    }
}
