/*
 * Immutable result of one level-up claim: the level reached, how many levels were crossed, the
 * summed coins, whether a bet was unlocked and any games unlocked, all set once in the
 * constructor.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LevelUp
{
    public class CumulativeLevelUpReward
    {
        public CumulativeLevelUpReward(int newLevel, int levelsAdvanced, long coins, bool unlockedBet, ICollection<IGameConfiguration> unlockedGames = null)
        {
            Level = newLevel;
            LevelsAdvanced = levelsAdvanced;
            Coins = coins;
            HasUnlockedBet = unlockedBet;
            UnlockedGames = unlockedGames;
        }

        public int Level { get; private set; }
        public int LevelsAdvanced { get; private set; }

        public long Coins { get; private set; }
        public bool HasUnlockedBet { get; private set; }
        public ICollection<IGameConfiguration> UnlockedGames { get; private set; }

        public bool HasCoinReward
        {
            get { return Coins > 0; }
        }

        public bool HasUnlockedGames
        {
            // A null collection and an empty one both count as no unlocked games.
            get { return UnlockedGames != null && UnlockedGames.Count > 0;  }
        }
    }
}
