/*
 * Wires the continue and close buttons. Continue plays a click, asks the presenter to return to
 * the lobby and hides this view's game object; close plays a click and goes back.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class AndroidBackToLobbyView : Mvp.Views.ViewBehaviour<AndroidBackToLobbyPresenter>
    {
        public Button ButtonContinue;
        public Button ButtonClose;

        private void Start()
        {
            ButtonContinue.onClick.AddListener(BackToLobby);
            ButtonClose.onClick.AddListener(CloseView);
        }

        private void BackToLobby()
        {
            PlayClip("Button Click", 0.0f, false, AudioGroups.Sounds);
            Presenter.BackToLobby();
            // Only the continue path deactivates the object here.
            gameObject.SetActive(false);
        }

        private void CloseView()
        {
            PlayClip("Button Click", 0.0f, false, AudioGroups.Sounds);
            Presenter.Back();
        }
    }
}
