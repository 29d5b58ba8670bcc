/*
 * Shows one of three message panels telling the player that a newly unlocked game cannot be
 * entered yet, with the game's display name in the message. Awake hides all panels and registers
 * ConfigureView with the presenter's Game value. In a slot, the slot panel is shown and its button
 * closes the view. In the lobby, the downloading panel is shown while the presenter polls, and
 * when IsAssetDownloadingComplete turns true the available panel replaces it. Any close or
 * continue press first disables every button, then hands control to the presenter.
 */
using System;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Presenters;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    [RequireComponent(typeof(NewGameUnlockedUnavailablePresenter))]
    public class NewGameUnlockedUnavailableView : ViewBehaviour<NewGameUnlockedUnavailablePresenter>
    {
        [Serializable]
        private class MessageSet
        {
            [SerializeField]
            private GameObject _rootObject;
            [SerializeField]
            private Button _continueButton;
            [SerializeField]
            private TextMeshProUGUI _messageText;
            [SerializeField]
            private TextMeshProUGUI _buttonText;
            [SerializeField]
            private TranslationKeys _messageTranslationKey;
            [SerializeField]
            private TranslationKeys _buttonTranslationKey;

            /// <summary>
            /// The translated message is used as a format string with the game name at {0}; each
            /// call adds one more click listener without removing earlier ones.
            /// </summary>
            public void Init(string gameName, Func<Enum, string> translator, UnityEngine.Events.UnityAction onContinuePressed)
            {
                var localizedMessage = translator(_messageTranslationKey);
                var localizedButton = translator(_buttonTranslationKey);

                _messageText.text = string.Format(localizedMessage, gameName);
                _buttonText.text = localizedButton;
                _continueButton.onClick.AddListener(onContinuePressed);
            }

            /// <summary>
            /// Reads activeSelf, so true does not mean the panel is visible when a parent object is
            /// inactive.
            /// </summary>
            public bool IsEnabled { get { return _rootObject.activeSelf; } set { _rootObject.SetActive(value); } }

            public bool Interactable { get { return _continueButton.interactable; } set { _continueButton.interactable = value; } }
        }

        [SerializeField]
        private MessageSet _slotSet;
        [SerializeField]
        private MessageSet _lobbyDownloadingSet;
        [SerializeField]
        private MessageSet _lobbyAvailableSet;
        [SerializeField]
        private Button _closeButton;

        private void Awake()
        {
            _slotSet.IsEnabled = false;
            _lobbyAvailableSet.IsEnabled = false;
            _lobbyDownloadingSet.IsEnabled = false;
            Presenter.Game.AddListenerAndCallIt(ConfigureView);
        }

        private void ConfigureView(SelneTia.CyleBex.DataContracts.IGameConfiguration game)
        {
            _closeButton.onClick.AddListener(OnCloseClicked);

            if (Presenter.IsInSlot)
            {
                _slotSet.Init(game.DisplayName, Translate, OnCloseClicked);
                _slotSet.IsEnabled = true;
            }
            else
            {
                _lobbyDownloadingSet.Init(game.DisplayName, Translate, OnContinueClicked);
                _lobbyDownloadingSet.IsEnabled = true;

                // Subscribed before polling starts so that a completion reported by the first poll
                // still reaches OnGameBundlesDownloaded.
                Presenter.IsAssetDownloadingComplete.OnChange += OnGameBundlesDownloaded;
                Presenter.StartPollingForGameBundlesDownloaded();
            }
        }

        private void OnCloseClicked()
        {
            DisableButtons();
            Presenter.Close();
        }

        private void OnContinueClicked()
        {
            DisableButtons();
            Presenter.Continue();
        }

        /// <summary>
        /// Makes every button non-interactable, hidden panels included, so no second press can
        /// reach Close or Continue.
        /// </summary>
        private void DisableButtons()
        {
            _closeButton.interactable = false;
            _lobbyAvailableSet.Interactable = false;
            _lobbyDownloadingSet.Interactable = false;
            _slotSet.Interactable = false;
        }

        private void OnGameBundlesDownloaded(bool isDownloaded)
        {
            if (!isDownloaded)
                return;

            // Unsubscribing first stops later change events from calling Init again and stacking
            // listeners on the available panel's button.
            Presenter.IsAssetDownloadingComplete.OnChange -= OnGameBundlesDownloaded;

            _lobbyAvailableSet.Init(Presenter.Game.Value.DisplayName, Translate, OnContinueClicked);
            _lobbyDownloadingSet.IsEnabled = false;
            _lobbyAvailableSet.IsEnabled = true;
        }
    }
}
