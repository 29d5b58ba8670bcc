/*
 * Shows loading progress and a status line by following three observable values on the presenter.
 * It subscribes in OnEnable and unsubscribes in OnDisable, but only when all three UI references
 * are assigned. On enable it immediately applies the current progress and load type. A later game
 * change replaces the status line with a game-specific message.
 */
using UnityEngine;
using UnityEngine.UI;

using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class PreloaderView<TPresenter> : ViewBehaviour<TPresenter> where TPresenter : PreloaderPresenter
    {
        public Text LoadingText;
        public Image LoadingBar;
        public RectTransform LoadingBarBackground;

        public void OnEnable()
        {
            // When a reference is missing, nothing is subscribed and OnDisable skips the removal,
            // so the two stay balanced.
            if (IsConfiguredCorrectly)
            {
                Presenter.LoadingProgress.OnChange += OnLoadingProgressChanged;
                Presenter.LoadingType.OnChange += OnLoadingTypeChanged;
                Presenter.LoadingGame.OnChange += OnLoadingGameChanged;

                // OnChange reports only later changes, so the current values are pushed by hand.
                // LoadingGame is not pushed, so the load-type text shows until the game value
                // changes.
                OnLoadingProgressChanged(Presenter.LoadingProgress.Value);
                OnLoadingTypeChanged(Presenter.LoadingType.Value);
            }
        }

        public void OnDisable()
        {
            if (IsConfiguredCorrectly)
            {
                Presenter.LoadingProgress.OnChange -= OnLoadingProgressChanged;
                Presenter.LoadingType.OnChange -= OnLoadingTypeChanged;
                Presenter.LoadingGame.OnChange -= OnLoadingGameChanged;
            }
        }

        /// <summary>
        /// Virtual so a subclass can require a different set of references. The same answer gates
        /// both subscribing and unsubscribing.
        /// </summary>
        protected virtual bool IsConfiguredCorrectly
        {
            get { return LoadingText != null && LoadingBar != null && LoadingBarBackground != null; }
        }

        protected virtual void OnLoadingProgressChanged(float progress)
        {
            UpdateProgress(progress);
        }

        private void UpdateProgress(float progress)
        {
            // Image.fillAmount takes 0 to 1 and Unity clamps values outside that range, so 0.5
            // fills half the bar.
            LoadingBar.fillAmount = progress;
        }

        protected virtual void OnLoadingTypeChanged(LoadType value)
        {
            switch (value)
            {
                case LoadType.Lobby:
                    LoadingText.text = Translate(Localization.TranslationKeys.LOADING_LOBBY_ASSETS_TEXT);
                    break;
                case LoadType.Provider:
                    LoadingText.text = Translate(Localization.TranslationKeys.LOADING_COMMON_ASSETS_TEXT);
                    break;
                case LoadType.Game:
                    LoadingText.text = Translate(Localization.TranslationKeys.LOADING_GAME_ASSETS_TEXT);
                    break;
                // Nothing and any unlisted value both clear the status line.
                case LoadType.Nothing:
                    LoadingText.text = string.Empty;
                    break;
                default:
                    LoadingText.text = string.Empty;
                    break;
            }
        }

        protected virtual void OnLoadingGameChanged(string game)
        {
            // Overwrites the load-type text, so whichever of the two events fires last decides
            // what is shown.
            LoadingText.text = Translate(Localization.TranslationKeys.LOADING_SPECIFIC_GAME_ASSETS_TEXT, game);
        }
    }
}
