/*
 * Cashman reward data: its type, its coin amount, and the game and game tile configurations.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
	public interface ICashmanReward
    {
        CashmanRewardType Type { get; }
        long CoinAmount { get; }
        IGameConfiguration Game { get; }
        IGameTileConfiguration GameTileConfiguration { get; }
    }
}
