/*
 * Contracts that feed the game info presenter. They cover the current game and its jackpot data,
 * the regular and jackpot bet buttons, the display texts, jackpot capability flags, and a
 * download-size warning check.
 */
using System.Linq;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.JalraTo.Mvp.Presenters.GameInfo
{
    public interface IGameInfoData
    {
        IJackpotGameDecorator JackpotGame { get; }
        IGameTile CurrentGame { get; }

        IGameInfoGameJackpotConfig CurrentGameJackpotConfig { get; }

        /// <summary>
        /// IOrderedEnumerable, which needs the System.Linq import, lets callers add ThenBy
        /// orderings on top of the existing sort.
        /// </summary>
        IOrderedEnumerable<IGameInfoBetButtonData> BetButtonsRegular { get; }

        IOrderedEnumerable<IGameInfoBetButtonData> BetButtonsJackpots { get; }

        string DescriptionText { get; }

        string CopyrightText { get; }

        string PlayingForJackpotText { get; }
    }

    public interface IGameInfoGameJackpotConfig
    {
        bool HasJackpot { get; }
        bool HasJackpotGameWithTiers { get; }
        bool IsJackpotSingle { get; }
        bool IsJackpotSingleScalable { get; }
        bool IsJackpotSingleMysteryGift { get; }
    }

    public interface IGameInfoGameSizeWarning
    {
        bool CheckGameDownloadWarning(SelneTia.CyleBex.DataContracts.IGameConfiguration selectedGame);
    }
}
