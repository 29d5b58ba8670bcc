/*
 * Holds the lobby's game catalogue and the game being played. It covers the categories and the
 * current category, plus the current game with its configuration, bet configuration and coin
 * denomination. Unlock queries compare two levels. A game is chosen with SetCurrentGame and
 * started with StartGame. PlaceBet and SettleBet take the GDK round started and round ended
 * payloads and return promises.
 */
using System.Collections.Generic;
using Elrorex.Gdk.Payload;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Games
{
    public interface IGameModel : IModel
    {
        BindableProperty<List<IGameConfiguration>> GamesToDownloadOnDemand { get; }

        BindableProperty<GameCategory> CurrentCategory { get; }

        BindableProperty<IEnumerable<ICategory>> Categories { get; }

        BindableProperty<IGameConfiguration> CurrentGame { get; }

        bool HasCurrentGame { get; }
        bool IsCurrentGameInPortraitMode { get; }

        ISelectedGameConfiguration CurrentGameConfiguration { get; }
        long CurrentRoundToken { get; }
        int CurrentGameID { get; }

        IBetConfiguration CurrentBetConfiguration { get; }

        bool NewBetsUnlocked { get; }

        ICoinDenomination CurrentCoinDenomination { get; }

        /// <summary>
        /// Both unlock queries take the previous and new level as two ints.
        /// </summary>
        ICollection<IGameConfiguration> GamesUnlockedAtLevels(int previousLevel, int newLevel);

        bool AreBetsUnlockedAtLevels(int previousLevel, int newLevel);

        bool IsGameHighRoller(int gameId);

        void ChangeCategory(GameCategory category);
        ICategory GetCategoryByName(GameCategory name);

        /// <summary>
        ///     This method allows to read-only access the model.
        /// </summary>
        ICategory GetCurrentCategory();

        IGameConfiguration GetGameById(int gameId);

        [System.Obsolete("use SetCurrentGame(game, denomination) & StartGame() instead")]
        IPromise StartGame(IGameConfiguration game, ICoinDenomination denomination);
        IPromise StartGame();
        void SetCurrentGame(IGameConfiguration game, ICoinDenomination denomination);
        void EndGame();

        IPromise PlaceBet(RoundStartedPayload payload);
        IPromise SettleBet(RoundEndedPayload payload);
        /// <summary>
        /// Takes the new bet as a long, the same type as the values in
        /// IBetConfiguration.AvailableBets.
        /// </summary>
        void CurrentBetChanged(long bet);
        void UpdateMaxBet();
        ICategory GetCategoryByGame(IGameConfiguration game);
        IGameTileConfiguration GetGameTileConfiguration(IGameConfiguration game);
        int GetUnlockLevel(IGameConfiguration game);
    }

    public interface IGameTile : ITileConfiguration
    {
        IGameConfiguration Game { get; }
    }
}
