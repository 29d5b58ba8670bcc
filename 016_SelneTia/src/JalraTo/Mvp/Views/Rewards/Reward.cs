/*
 * Describes one reward to show. Each constructor fixes its RewardType and sets either a coin
 * amount or a game configuration, while the other field keeps its default of 0 or null.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public class Reward
    {
        public Reward(long coinAmount)
        {
            Type = RewardType.COIN_REWARD;
            _coinAmount = coinAmount;
        }

        public Reward(bool bet)
        {
            Type = RewardType.BET_UNLOCK_REWARD;
        }

        public Reward(IGameConfiguration game)
        {
            Type = RewardType.GAME_REWARD;
            _game = game;
        }

        public Reward(IGameConfiguration game, GameType gameType)
        {
            // HighRoller maps to HLR_GAME_REWARD, and Standard maps to GAME_REWARD.
            Type = gameType == GameType.HighRoller ? RewardType.HLR_GAME_REWARD : RewardType.GAME_REWARD;
            _game = game;
        }

        /// <summary>
        /// Settable so the reward view manager can retype a game reward as HLR_UNLOCK_REWARD.
        /// </summary>
        public RewardType Type { get; set; }


        private readonly long _coinAmount;

        public long CoinAmount
        {
            get { return _coinAmount; }
        }

        private readonly IGameConfiguration _game;

        public IGameConfiguration Game
        {
            get { return _game; }
        }


        public enum GameType
        {
            Standard,
            HighRoller
        }
    }
}
