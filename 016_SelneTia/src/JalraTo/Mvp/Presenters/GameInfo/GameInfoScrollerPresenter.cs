/*
 * Presents the games of one category as a scroller for the game info screen, starting on the game
 * whose id came in the payload. Only tiles that are not Unknown and whose bundles are already
 * downloaded are offered. Whenever initialization is published or the selection steps, the jackpot
 * of the selected game goes out through OnJackpotInfoChanged. LoadCabinetAssets loads a cabinet's
 * screen texture and prefab for callers.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.View;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Audio;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Utilities.CoroutineScheduler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.GameInfo
{
    public class GameInfoScrollerPresenter : ScrollerPresenter<IGameTile, GameCategory>, IInitializeStateHandler<IGameInfoPayload>, IEnterStateHandler
    {
        private GameCategory _categoryType;
        private IGameInfoPayload _gameInfoPayload;

        public event Action<IJackpotGameDecorator> OnJackpotInfoChanged;

        private ICashmanGameModel GameModel => Locator.Get<ICashmanGameModel>();

        private IJackpotsModel JackpotsModel => Locator.Get<IJackpotsModel>();

        public GameCategory CurrentCategory => GameModel.CurrentGameCategory;

        private IGameTileConfiguration GetGameTileConfiguration(IGameTile tile) => GameModel.GetGameTileConfiguration(tile.Game);

        public GameCabinet GetCabinetTypeForGame(IGameTile game) => GetGameTileConfiguration(game).CabinetType;

        private GameStatus GetStatusForGame(IGameTile game) => GetGameTileConfiguration(game).Status;

        /// <summary>
        /// A null tile, or a tile without a game, returns null without querying the jackpots model.
        /// </summary>
        public IJackpotGameDecorator GetJackpotForGame(IGameTile tile)
        {
            if (tile?.Game != null)
            {
                return JackpotsModel.GetJackpotGame(tile.Game);
            }

            return null;
        }

        private void RaiseNewJackpotInfoEvent()
        {
            // Nothing is raised while there is no current item.
            if (CurrentItem != null)
            {
                OnJackpotInfoChanged?.Invoke(JackpotsModel.GetJackpotGame(CurrentItem.Game));
            }
        }

        public void OnInitializeState(IGameInfoPayload payload)
        {
            // InitializeState runs only after both fields are set, because the overrides below
            // read them.
            _gameInfoPayload = payload;
            _categoryType = payload.Category;
            InitializeState();
        }

        protected override void PublishInitialized()
        {
            base.PublishInitialized();

            RaiseNewJackpotInfoEvent();
        }
        

        /// <summary>
        /// The prefab is requested only after the texture has loaded, so at most one failure
        /// message is reported: the texture message if the first load fails, otherwise the cabinet
        /// message. On success both assets are passed together.
        /// </summary>
        public void LoadCabinetAssets(string screenTexturePath, string cabinetPrefabPath, Action<Texture, GameObject> succesCallback, Action<string> failedCallaback)
        {
            LoadAsset<Texture>(screenTexturePath, false).Then(Lambda<Texture>(texture =>
                {
                    LoadAsset<GameObject>(cabinetPrefabPath).Then(Lambda<GameObject>(cabinet =>
                    {
                        succesCallback?.Invoke(texture, cabinet);
                    })). Fail(Lambda<Exception>(error => failedCallaback?.Invoke("error to load the cabinet " + cabinetPrefabPath)));
                })
            ).Fail(Lambda<Exception>(error => failedCallaback?.Invoke("error to load the cabinet texture " + screenTexturePath)));
        }

        /// <summary>
        /// The scroller opens on the tile whose GameId matches the one in the payload.
        /// </summary>
        protected override Predicate<IGameTile> InitialItemSelector => gameTile => gameTile.GameId == _gameInfoPayload.GameId;

        protected override string InitializedFailedMessage => $"{_gameInfoPayload.GameId} not found in Category: {_categoryType}. Going back to lobby!";

        protected override StateMachineEvents.Triggers BackTrigger => StateMachineEvents.Triggers.BackToLobby;

        public override GameCategory InitData => _categoryType;

        /// <summary>
        /// Both step overrides move the selection first and then publish the jackpot of the newly
        /// selected item.
        /// </summary>
        public override void StepToNextItem()
        {
            base.StepToNextItem();

            RaiseNewJackpotInfoEvent();
        }

        public override void StepToPreviousItem()
        {
            base.StepToPreviousItem();

            RaiseNewJackpotInfoEvent();
        }

        protected override void FillSourceItemsList(List<IGameTile> sourceItems)
        {
            // An unknown category leaves sourceItems unchanged, and so does a category whose tiles
            // are all filtered out.
            var category = GameModel.GetCategory(_categoryType);

            if (category != null)
            {
                foreach (var tileConfiguration in category.Tiles)
                {
                    IGameTile gameTile = tileConfiguration as IGameTile;
                    // Tiles that are not IGameTile, or are Hidden (read as Unknown), are skipped before the download
                    // check, so only visible, downloaded games can be selected.
                    if (gameTile != null && GetStatusForGame(gameTile) != GameStatus.Unknown)
                    {
                        string gameBundleName = GameTileFactory.GetGameBundleName(gameTile.Game);

                        // A game is offered only if its bundle has already been downloaded, so
                        // this method starts no download.
                        if (AssetModel.HasBeenDownloaded(gameBundleName))
                        {
                            sourceItems.Add(gameTile);
                        }
                    }
                }
            }
        }

        public void OnEnterState()
        {
            // Entering the state re-enables the UI through the application model.
            ApplicationModel.EnableUI();
        }
    }
}
