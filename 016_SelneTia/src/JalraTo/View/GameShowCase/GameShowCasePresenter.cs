/*
 * Base presenter for one game carousel category. On first use it finds the carousel placeholder
 * and the 3D camera by tag, then caches the showcase behaviour and snapshot component. Subclasses
 * supply the behaviour and may override the category. While enabled, it follows the current
 * category and user experience and forwards tiles and experience through public Action fields.
 * Entering or leaving the state toggles input and resumes or pauses audio. The tile checks work
 * out the enabled, new and locked states from each game's status and the user's level.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots.Impl;
using IJackpotGameDecorator = SelneTia.Framework.Mvp.Models.Jackpots.IJackpotGameDecorator;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.SerializedObject;
using SelneTia.Framework.StateMachine;
using SelneTia.Framework.Utilities;
using UnityEngine;
using DeviceInfo = SelneTia.JalraTo.Utilities.DeviceInfo;

namespace SelneTia.JalraTo.View.GameShowCase
{
    public abstract class GameShowCasePresenter : PresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        /// <summary>
        /// Set by the first successful lookup in ShowCaseBehaviour. It stays null, and the lookup
        /// repeats, while the carousel object or its placeholder is missing.
        /// </summary>
        private CashManShowCaseBehaviour _showCaseBehaviour;
        /// <summary>
        /// Receives the tiles of this presenter's category when that category becomes current or is
        /// preloaded. The handlers do nothing while it has no subscriber.
        /// </summary>
        public Action<IEnumerable<ITileConfiguration>> CurrentCategoryChange;
        public Action<CashManShowCaseBehaviour> OnGameShowTilesLoadingComplete;
        public Action<CashManShowCaseBehaviour> OnGameShowStartAnimationComplete;
        /// <summary>
        /// Called on every user experience change while the presenter is enabled. It is invoked
        /// without a null check, so a subscriber must be attached before the first change.
        /// </summary>
        public Action<IPlayerExperience> UserExperienceChanged;
        private SnapShotComponent _snapShotComponentChached;

        public ICashmanGameModel GameModel
        {
            get { return Locator.Get<ICashmanGameModel>(); }
        }
        public IUserModel UserModel
        {
            get { return Locator.Get<IUserModel>(); }
        }
        public IJackpotsModel JackpotsModel
        {
            get { return Locator.Get<IJackpotsModel>(); }
        }


        public void OnEnterState()
        {
            InputEnabled = true;
            // Only the carousel of the current category resumes its audio; any other carousel
            // pauses at once with a zero argument.
            if (GameModel.CurrentGameCategory == GetCategory())
            {
                ShowCaseBehaviour.RestoreMediatorAudio(false, 2f);
            }
            else
            {
                ShowCaseBehaviour.PauseMediatorAudio(0);
            }
        }

        public void OnExitState()
        {
            InputEnabled = false;
            ShowCaseBehaviour.PauseMediatorAudio(1f);
        }


        public bool InputEnabled
        {
            // Reads false, and ignores writes, while the showcase behaviour cannot be found.
            get { if (ShowCaseBehaviour != null) { return ShowCaseBehaviour.InputEnabled; } else { return false; } }
            set { if (ShowCaseBehaviour != null) { ShowCaseBehaviour.InputEnabled = value; } } 
        }

        public bool AutomaticAnimationWhenTileHasBeenLoaded
        {
            get { return ShowCaseBehaviour.AutomaticShowFirstTime || ShowCaseBehaviour.AutomaticShowNotFirstTime; }
        }

        /// <summary>
        /// ShowCaseBehaviour calls this with the placeholder it found by tag. If it returns null,
        /// the next access looks the placeholder up again.
        /// </summary>
        protected abstract CashManShowCaseBehaviour GetShowCaseBehaviour(CarouselPlaceHolder placeHolder);

        public void TilesLoadingComplete()
        {
            // The behaviour is initialized before subscribers are notified, so they receive it
            // ready to use.
            ShowCaseBehaviour.Initialize();
            if (OnGameShowTilesLoadingComplete != null)
            {
                OnGameShowTilesLoadingComplete(_showCaseBehaviour);
            }
        }

        public void CarouselStartAnimationComplete()
        {
            if (OnGameShowStartAnimationComplete != null)
            {
                OnGameShowStartAnimationComplete(_showCaseBehaviour);
            }
        }

        /// <summary>
        /// Subclasses override this to bind the presenter to another category. State entry,
        /// category change handling and preloading all compare against this value.
        /// </summary>
        public virtual GameCategory GetCategory()
        {
            return GameCategory.Default;
        }
        protected SnapShotComponent SnapShotComponent
        {
            get
            {
                // Looks up the camera by tag once. It reuses a SnapShotComponent on the camera or
                // its children, or adds one to the camera object. If the camera is not found, it
                // warns and returns null, and the next access tries again.
                if (_snapShotComponentChached == null)
                {
                    GameObject gameObjectSnap = GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Camera3D));
                    if (gameObjectSnap != null)
                    {
                        _snapShotComponentChached = gameObjectSnap.GetComponentInChildren<SnapShotComponent>();
                        if (_snapShotComponentChached == null)
                        {
                            _snapShotComponentChached = gameObjectSnap.AddComponent<SnapShotComponent>();
                        }
                    }
                    else
                    {
                        Log.Warn(this, "didnt find camera3D gameobject with tag is null");
                    }
                }
                return _snapShotComponentChached;
            }
        }

        public CashManShowCaseBehaviour ShowCaseBehaviour
        {
            get
            {
                if (_showCaseBehaviour == null)
                {
                    GameObject gameObjectWithTag = GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Carousel));

                    if (gameObjectWithTag != null)
                    {
                        var placeHolder = gameObjectWithTag.GetComponent<CarouselPlaceHolder>();

                        if (placeHolder != null)
                        {
                            _showCaseBehaviour = GetShowCaseBehaviour(placeHolder);
                        }
                        else
                        {
                            Log.Debug(this, "_showCaseBehaviour is null ");
                        }

                    }
                    else
                    {
                        Log.Debug(this, "Carousel tag object is null ");
                    }
                }
                return _showCaseBehaviour;
            }
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            // SnapShotComponent must resolve here, because its result is used without a null
            // check.
            GameModel.CurrentCategory.OnChange += OnCurrentCategoryChange;
            UserModel.UserExperience.OnChange += OnUserExperienceChanged;
            SnapShotComponent.OnActivate += OnActivateSnapshot;
        }

        private void OnDisable()
        {
            GameModel.CurrentCategory.OnChange -= OnCurrentCategoryChange;
            UserModel.UserExperience.OnChange -= OnUserExperienceChanged;
            SnapShotComponent.OnActivate -= OnActivateSnapshot;
        }
        
        private void OnActivateSnapshot(bool value)
        {
        }

        private void OnDestroy()
        {
            // This may run a fresh lookup during destroy, and ClearAll is skipped if the carousel
            // can no longer be found.
            if (ShowCaseBehaviour != null)
            {
                ShowCaseBehaviour.ClearAll();
            }
        }

        public IJackpotGameDecorator GetJackpotGame(IGameConfiguration game)
        {
            return JackpotsModel.GetJackpotGame(game);
        }

        public bool IsGameEnabled(IGameConfiguration game)
        {
            // A locked game counts as enabled once the user's level reaches its unlock level. For
            // example, with unlock level 10, a level 10 user sees it enabled and a level 9 user
            // does not. Any status other than Locked or Enabled counts as not enabled.
            var gameConfiguration = GameModel.GetGameTileConfiguration(game);
            if (gameConfiguration.Status == GameStatus.Locked && UserModel.UserExperience.Value.Level >= gameConfiguration.UnlockLevel)
                return true;

            return gameConfiguration.Status == GameStatus.Enabled;
        }

        /// <summary>
        /// A limited (secret) release is what marks a game as new.
        /// </summary>
        public bool IsGameNew(IGameConfiguration game)
        {
            var gameConfiguration = GameModel.GetGameTileConfiguration(game);
            return gameConfiguration.Status == GameStatus.Secret;
        }

        public bool IsGameLocked(IGameConfiguration game)
        {
            // Disabled is always locked, and Locked is locked only below the unlock level. Any
            // other status is not locked, so a game can be neither enabled nor locked.
            var gameConfiguration = GameModel.GetGameTileConfiguration(game);
            if (gameConfiguration.Status == GameStatus.Disabled)
                return true;

            if (gameConfiguration.Status == GameStatus.Locked && UserModel.UserExperience.Value.Level < gameConfiguration.UnlockLevel)
                return true;

            return false;
        }

        public void GoToGameInfoView(IGameTile tile)
        {
            // On devices that need a camera freeze, the snapshot component is activated first and
            // game info is shown from its callback.
            if (DeviceInfo.NeedCameraFreeze)
            {
                SnapShotComponent.Activate(false, () => ShowGameInfo(tile));
            }
            else
            {
                ShowGameInfo(tile);
            }
        }

        public void ResetTilePositions()
        {
            // Runs the category-change handling again with this presenter's own category, which
            // sends its tiles again and restores audio.
            OnCurrentCategoryChange(GameModel.GetCategory(GetCategory()));
        }

        /// <summary>
        /// Builds this presenter's carousel from its own category without making it the current
        /// one, so a carousel the player is not entering is ready when he gets there.
        /// </summary>
        public void PreloadTiles()
        {
            // Unlike ResetTilePositions, this leaves audio and visibility alone and accepts a
            // missing category.
            ICategory category = GameModel.GetCategory(GetCategory());
            if (CurrentCategoryChange != null && category != null)
            {
                CurrentCategoryChange(category.Tiles);
            }
        }

        private void ShowGameInfo(IGameTile tile)
        {
            // Taps are ignored while carousel input is off, for example after OnExitState.
            if (ShowCaseBehaviour.InputEnabled)
            {
                AnalyticsModel.LogCabinetSelected(tile.Game.GameId.ToString());
                var payload = new JalraTo.Mvp.Presenters.GameInfoPayload(GetCategory(), tile.Game.GameId);
                Dispatch(StateMachineEvents.Triggers.ToGameInfo, payload);
            }
        }

        private void OnCurrentCategoryChange(ICategory cc)
        {
            if (CurrentCategoryChange != null)
            {
                if (cc != null)
                {
                    // Each presenter's handler sees every change. Only the presenter whose
                    // category matches shows its tiles; the others hide and pause audio. Nothing
                    // happens when no view is listening or the category is null.
                    if (cc.Name == GetCategory())
                    {
                        ShowCaseBehaviour.RestoreMediatorAudio(true, 2f);
                        CurrentCategoryChange(cc.Tiles);
                    }
                    else
                    {
                        ShowCaseBehaviour.Hide(null, false);
                        ShowCaseBehaviour.PauseMediatorAudio(2f);
                    }
                }
            }
        }

        private void OnUserExperienceChanged(IPlayerExperience playerExperience)
        {
            UserExperienceChanged(playerExperience);
        }
    }
}
