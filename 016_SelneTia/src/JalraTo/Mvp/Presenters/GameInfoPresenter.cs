/*
 * Builds what a game's info screen shows and routes the player's choice of game.
 * CreateGameInfoData sets the shared CurrentGame and JackpotGame fields, then makes one bet button
 * per visible coin denomination, each with a formatted total bet, its lock state, its unlock level
 * and whether a jackpot qualifies. Building the buttons reads JackpotGame, so that field is set
 * before they are built. JackpotCreated and Dispose attach and detach the jackpot handlers, and
 * removing a jackpot clears JackpotGame and raises JackpotDisabled. The models come from the
 * Locator on each access, and selecting a game sends one of three state-machine triggers.
 */
using System;
using System.Collections.Generic;
using Selderen.Console;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using JackpotsModel = SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.StateMachine;
using SelneTia.JalraTo.Mvp.Components;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Presenters.GameInfo;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class GameInfoPresenter : PresenterBehaviour, IEnterStateHandler
    {
        public IGameConfiguration CurrentGame;
        public IJackpotGameDecorator JackpotGame;
        public System.Action OnJackpotValueChanged;
        public System.Action JackpotDisabled;

        /// <summary>
        /// Internal game names that need a download warning when the device is off Wi-Fi.
        /// </summary>
        private List<string> GamesSizeBlackList = new List<string>() { "thewalkingdead2" };
        /// <summary>
        /// A curried equality test: predicateSearch(name) returns a predicate that matches list
        /// entries equal to name, using case-sensitive ordinal string comparison.
        /// </summary>
        private Func<string, Predicate<string>> predicateSearch = i => s => s.Equals(i);

        public GameInfoPresenter()
        {

        }

        public event Action OnLoaded;

        /// <summary>
        /// The GameModel's current category, not a category taken from CurrentGame.
        /// </summary>
        public GameCategory CurrentCategory
        {
            get { return GameModel.CurrentCategory.Value; }
        }

        private JackpotsModel JackpotsModel
        {
            get { return Locator.Get<JackpotsModel>(); }
        }

        private UserModel UserModel
        {
            get { return Locator.Get<UserModel>(); }
        }

        private LocaleModel LocaleModel
        {
            get { return Locator.Get<LocaleModel>(); }
        }

        private GameModel GameModel
        {
            get { return Locator.Get<GameModel>(); }
        }

        private CashmanGdkAssetsModel GdkAssetModel
        {
            get { return Locator.Get<CashmanGdkAssetsModel>(); }
        }

        /// <summary>
        /// Raises OnLoaded each time the state is entered, so subscribers must handle repeated
        /// loads.
        /// </summary>
        public void OnEnterState()
        {
            ExecuteAction(OnLoaded);
        }

        public bool GameHasSapJackpot()
        {
            return JackpotGame != null && JackpotGame.HasJackpotsOfType(JackpotTemplateType.SapSoftGrowing);
        }

        public bool GameHasWapJackpot()
        {
            return JackpotGame != null && JackpotGame.HasJackpotsOfType(JackpotTemplateType.WapIncremental);
        }

        /// <summary>
        /// Adds the handler held in OnJackpotValueChanged at the time of the call. Each call adds
        /// another subscription, so call this once per jackpot game. Keep OnJackpotValueChanged
        /// unchanged until Dispose, because removal matches the delegate value stored then.
        /// </summary>
        public void JackpotCreated()
        {
            if (JackpotGame != null)
            {
                JackpotGame.TiersChanged += OnJackpotValueChanged;
                JackpotGame.JackpotRemoved += onJackpotRemoved;
            }
        }

        public void Dispose()
        {
            if (JackpotGame != null)
            {
                JackpotGame.TiersChanged -= OnJackpotValueChanged;
                JackpotGame.JackpotRemoved -= onJackpotRemoved;
            }
        }

        /// <summary>
        /// Clearing the field makes both jackpot-type checks return false, and bet buttons built
        /// afterwards report no jackpot.
        /// </summary>
        private void onJackpotRemoved()
        {
            JackpotGame = null;
            JackpotDisabled.Invoke();
        }

        public void Close()
        {
            // Needs a GameInfoScrollerPresenter on this object or one of its parents, because the
            // scroller owns the back navigation.
            GetComponentInParent<GameInfoScrollerPresenter>().Close();
        }

        public void OnGameSelected(CurrentGamePayload payload)
        {
            // The warning is checked first, so a listed game on a non-Wi-Fi network goes to the
            // warning whatever its display mode is.
            if (CheckGameDownloadWarning(payload.GameConfiguration))
            {
                Dispatch(StateMachineEvents.Triggers.ToGameDownloadWarning, payload);
            }
            else if (payload.GameConfiguration.DisplayMode == GameDisplayMode.Portrait)
            {
                Dispatch(StateMachineEvents.Triggers.ToGamePreloaderPortrait, payload);
            }
            else
            {
                Dispatch(StateMachineEvents.Triggers.ToGamePreloader, payload);
            }
        }

        private bool CheckGameDownloadWarning(IGameConfiguration selectedGame)
        {
			//network is not wifi and the game selected is one of those wich size is too big then show an alert
            if (!NetworkStatusWatcher.IsNetworkReachabilityWifi && GamesSizeBlackList.Exists(predicateSearch(selectedGame.InternalName)))
            {
                // Warns only when the asset model does not report the game as downloaded and up to
                // date.
                return !GdkAssetModel.IsGameDownloadedAndUpToDate(selectedGame);
            }

            return false;
        }

        public GameInfoData CreateGameInfoData(IGameConfiguration game)
        {
            CurrentGame = game;
            // Must run before the buttons are built, because CreateGameInfoBetButtonData reads
            // JackpotGame.
            JackpotGame = JackpotsModel.GetJackpotGame(game);

            string copyright = LocaleModel.Translate(TranslationKeys.GAME_INFO_COPYRIGHT.ToString(), new[] { game.DisplayName.ToUpper() });
            string description = game.Description;

            List<GameInfoBetButtonData> denominations = new List<GameInfoBetButtonData>();

            int userLevel = UserModel.UserExperience.Value.Level;
            foreach (ICoinDenomination coinDenomination in game.CoinDenominations)
            {
                // Hidden denominations get no button, so the button count can be smaller than
                // CoinDenominations.
                if (!coinDenomination.IsVisble)
                    continue;

                GameInfoBetButtonData button = CreateGameInfoBetButtonData(game, coinDenomination, userLevel);
                denominations.Add(button);
            }

            return new GameInfoData(game, description, copyright, denominations);
        }

        private GameInfoBetButtonData CreateGameInfoBetButtonData(IGameConfiguration game, ICoinDenomination coinDenomination, int userLevel)
        {
            // For example, an Amount of 50 with a BetMultiplier of 20 gives 1000, which the
            // "#,##0" format shows as "1,000" in the translated label.
            int totalBet = coinDenomination.Amount * game.BetMultiplier.Value;
            bool hasJackpot = JackpotGame != null ? JackpotGame.HasQualifyingJackpots(totalBet) : false;
            int unlockLevel = GetUnlockLevel(game, coinDenomination, userLevel);
            bool isLocked = IsCoinDenominationLocked(game, coinDenomination, userLevel);
            string totalBetString = LocaleModel.Translate(TranslationKeys.GAME_INFO_PLAY_TOTAL_BET.ToString(), new[] { totalBet.ToString("#,##0") });
            return new GameInfoBetButtonData(coinDenomination, totalBetString, totalBet, unlockLevel, isLocked, hasJackpot);
        }

        private bool IsCoinDenominationLocked(IGameConfiguration game, ICoinDenomination coinDenomination, int userLevel)
        {
            var tile = GameModel.GetGameTileConfiguration(game);
            // ComingSoon tiles are always locked, and Locked tiles stay locked only while the
            // user's level is below the tile's UnlockLevel.
            bool isLocked = tile.Status == GameStatus.ComingSoon || (tile.Status == GameStatus.Locked && userLevel < tile.UnlockLevel);

            // A denomination above the user's level locks only its own button, even when the game
            // itself is open.
            isLocked = isLocked || userLevel < coinDenomination.AvailableFrom;

            return isLocked;
        }

        public void LoadCabinetAssets(string screenTexturePath, string cabinetPrefabPath, Action<Texture, GameObject> succesCallback, Action<string> failedCallaback)
        {
            // The cabinet prefab is requested only after the texture loads. A failure at either
            // step reports a message naming that step's path, and success passes both assets
            // together.
            LoadAsset<Texture>(screenTexturePath, true, true).Then(Lambda<Texture>((texture) =>
            {

                LoadAsset<GameObject>(cabinetPrefabPath, true, true).Then(Lambda<GameObject>((cabinet) =>
                {
                    if (succesCallback != null)
                    {
                        succesCallback(texture, cabinet);
                    }

                })).Fail(Lambda<Exception>((error) =>
                {
                    if (failedCallaback != null)
                    {
                        failedCallaback("error to load the cabinet " + cabinetPrefabPath);
                    }
                }));

            })).Fail(Lambda<Exception>((error) =>
            {
                if (failedCallaback != null)
                {
                    failedCallaback("error to load the cabinet texture " + screenTexturePath);
                }
            }));
        }

        private int GetUnlockLevel(IGameConfiguration game, ICoinDenomination coinDenomination, int userLevel)
        {
            // -1 means nothing is left to unlock. For example, a Locked tile with an unlock level
            // of 10, a user at level 5 and a denomination AvailableFrom 15 give Max(10, 15) = 15,
            // and at level 12 they give 15 from the denomination alone.
            int unlockLevel = -1;

            if (GameModel.GetGameTileConfiguration(game).Status == GameStatus.Locked && userLevel < GameModel.GetUnlockLevel(game))
            {
                unlockLevel = GameModel.GetUnlockLevel(game);
            }

            if (userLevel < coinDenomination.AvailableFrom)
            {
                unlockLevel = Mathf.Max(unlockLevel, coinDenomination.AvailableFrom);
            }


            return unlockLevel;
        }
    }
}
