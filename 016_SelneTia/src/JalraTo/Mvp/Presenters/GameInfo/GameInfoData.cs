using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Presenters.GameInfo
{
    public class GameInfoBetButtonData
    {
        /// <summary>
        /// Which group a bet button is listed in: the regular bets or the jackpot bets.
        /// </summary>
        public enum ButtonTypeEnum
        {
            Regular,
            Jackpot
        }

        public readonly ICoinDenomination CoinDenomination;
        public readonly string Text;
        public readonly long TotalBetAmount;
        public readonly int UnlockLevel;
        /// <summary>
        /// Stored as passed in; nothing here checks it against UnlockLevel.
        /// </summary>
        public readonly bool Locked;
        public readonly bool HasJackpot;

        public GameInfoBetButtonData(ICoinDenomination coinDenomination, string text, long totalBetAmount, int unlockLevel, bool locked, bool hasJackpot)
        {
            CoinDenomination = coinDenomination;
            Text = text;
            TotalBetAmount = totalBetAmount;
            UnlockLevel = unlockLevel;
            Locked = locked;
            HasJackpot = hasJackpot;
        }
    }

    public class GameInfoData
    {
        public readonly IGameConfiguration GameConfiguration;
        public readonly string DescriptionText;
        public readonly string CopyrightText;
        /// <summary>
        /// Only the reference is readonly. The list passed in is stored as it is, so its contents
        /// can still change through that list.
        /// </summary>
        public readonly List<GameInfoBetButtonData> BetButtons;

        public GameInfoData(IGameConfiguration gameConfiguration, string descriptionText, string copyrightText, List<GameInfoBetButtonData> betButtons)
        {
            GameConfiguration = gameConfiguration;
            DescriptionText = descriptionText;
            CopyrightText = copyrightText;
            BetButtons = betButtons;
        }
    }
}
