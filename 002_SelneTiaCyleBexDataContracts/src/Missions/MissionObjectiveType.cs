/*
 * The metric an objective tracks, from bets, wins and spins to bonuses, purchases, levels and XP.
 * Members get implicit integers starting at 0, so inserting or reordering members shifts the
 * numbers of all later ones.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum MissionObjectiveType
    {
        Unknown,
        BetAmount,
        WinAmount,
        TotalSpins,
        TotalJackpots,
        BonusCollection,
        ConsecutiveWins,
        BigWinAmount,
        TotalBigWins,
        TotalSymbols,
        TotalWinningSymbols,
        SymbolWinAmount,
        CoinsBought,
        CollectDailyRewardBonus,
        CollectInstantBonus,
        CollectTurboBonus,
        IngameAction,
        LevelUpXTimes,
        MysteryGiftWinAmount,
        PaymentCount,
        ReachLevel,
        TotalMysteryGiftWins,
        WinAmountInDailyRewardBonus,
        WinAmountInTurboBonus,
        WinAmountInInstantBonus,
        XpAmount
    }
}
