/*
 * Data for one bet button: denomination, label, total, unlock level, lock and jackpot-qualifying
 * flags, button type, and an optional scalable multiplier.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Presenters.GameInfo
{
    public interface IGameInfoBetButtonData
    {
        ICoinDenomination CoinDenomination { get; }
        string BetText { get; }
        long BetTotalAmount { get; }
        int BetUnlockLevel { get; }
        bool BetIsLocked { get; }
        bool BetHasQualifyingJackpot { get; }
        GameInfoBetButtonData.ButtonTypeEnum ButtonType { get; }
        /// <summary>
        /// Null when the bet has no scalable multiplier.
        /// </summary>
        long? ScalableMultiplier { get; }
    }
}
