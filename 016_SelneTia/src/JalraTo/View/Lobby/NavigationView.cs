/*
 * A navigation bar that switches between the lobby and the high-roller area and opens the rewards
 * popup. Each press plays a click and is then forwarded to NavigationPresenter; area switches also
 * stop one background track and start the other. A pressed button is disabled at once, and
 * UpdateUI sets the switch buttons again when the presenter raises AnimationComplete. The
 * UIEnabled toggle can lock or unlock all three buttons.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.View.Lobby
{
    public class NavigationView : Mvp.Views.ViewBehaviour<NavigationPresenter>
    {
        public GameObject HighRollerButtonContainer;
        public Button HighRollerButton;
        public GameObject LobbyButtonContainer;
        public Button LobbyButton;
        public Button CashmanRewardsButton;

        /// <summary>
        /// OnDisable must mirror every subscription made here; a missing removal would leave this
        /// view attached to the presenter and UIEnabled after it is disabled.
        /// </summary>
        void OnEnable()
        {
            CashmanRewardsButton.onClick.AddListener(GoToCashmanRewardsPopup);
            UIEnabled.OnChange += OnUIEnabledChanged;
            Presenter.AnimationComplete += UpdateUI;
        }

        void OnDisable()
        {
            CashmanRewardsButton.onClick.RemoveListener(GoToCashmanRewardsPopup);
            UIEnabled.OnChange -= OnUIEnabledChanged;
            Presenter.AnimationComplete -= UpdateUI;
        }

        void OnUIEnabledChanged(bool value)
        {
            HighRollerButton.interactable = value;
            LobbyButton.interactable = value;
            CashmanRewardsButton.interactable = value;
        }

        public void GoToHighRollerFromLobby()
        {
            PlayClip("Cashman Rewards Click", 0, false, AudioGroups.Sounds);
            StopClip("Lobby_Background_Music", 3);
            PlayClip("HLR Background Music", 3, true, AudioGroups.Music);
            // Disabling the button before calling the presenter blocks a second press until
            // UpdateUI or UIEnabled sets it again.
            HighRollerButton.interactable = false;
            Presenter.GoToHighRollerFromLobby();
        }

        public void GoToLobbyFromHighRoller()
        {
            PlayClip("Cashman Rewards Click", 0, false, AudioGroups.Sounds);
            PlayClip("Lobby_Background_Music", 4, true, AudioGroups.Music);
            StopClip("HLR Background Music", 4);
            LobbyButton.interactable = false;
            Presenter.GoToLobbyFromHighRoller();
        }

        /// <summary>
        /// For example, isLobby true shows the high-roller container and enables its button while
        /// hiding the lobby one, and false does the reverse. Each pair is skipped if either of its
        /// references is unassigned.
        /// </summary>
        void UpdateUI(bool isLobby)
        {
            if (LobbyButtonContainer != null && LobbyButton != null)
            {
                LobbyButtonContainer.SetActive(!isLobby);
                LobbyButton.interactable = !isLobby;
            }

            if (HighRollerButtonContainer != null && HighRollerButton != null)
            {
                HighRollerButtonContainer.SetActive(isLobby);
                HighRollerButton.interactable = isLobby;
            }
        }

        public void GoToCashmanRewardsPopup()
        {
            CashmanRewardsButton.interactable = false;
            PlayClip("Cashman Rewards Click", 0, false, AudioGroups.Sounds);
            Presenter.GoToCashmanRewardsPopup();
        }
    }
}
