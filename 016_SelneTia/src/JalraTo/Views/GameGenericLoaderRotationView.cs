/*
 * Shows a loading rotation image and translated text, and lets the presenter show or hide both.
 * Entering the state subscribes to the presenter's toggle event and exiting removes it, so toggles
 * reach the view only between the two calls.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    public class GameGenericLoaderRotationView : ViewBehaviour<GameGenericLoaderRotationPresenter>, IEnterStateHandler, IExitStateHandler
    {
        [SerializeField] private GameObject RotationImageContainer;
        [SerializeField] private TextMeshProUGUI RotationText;
        
        public void OnEnterState()
        {
            Presenter.SetUIEnabled += OnSetUIEnabled;
            RotationText.text = Translate(TranslationKeys.LOADING_GAME_ROTATION_TEXT);
        }

        public void OnExitState()
        {
            Presenter.SetUIEnabled -= OnSetUIEnabled;
        }
        
        /// <summary>
        /// The image container and the text are set to the same value, so they are shown or hidden
        /// as one.
        /// </summary>
        private void OnSetUIEnabled(bool enabled)
        {
            RotationImageContainer.SetActive(enabled);
            RotationText.gameObject.SetActive(enabled);
        }
   
    }
}
