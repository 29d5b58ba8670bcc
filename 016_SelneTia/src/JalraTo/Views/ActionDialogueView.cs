/*
 * Wires the dialogue's exit and close buttons in Start. Each press plays the button click sound,
 * then either asks the presenter to exit the application or goes back.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Utilities;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class ActionDialogueView: Mvp.Views.ViewBehaviour<ActionDialogPresenter>
    {
        public Button ButtonExit;
        public Button ButtonClose;

        private void Start()
        {
            // Listeners are added in Start, so both buttons must be assigned before then.
            ButtonExit.onClick.AddListener(ExitApplication);
            ButtonClose.onClick.AddListener(CloseView);
        }

        private void ExitApplication()
        {
            PlayClip("Button Click", 0.0f, false, AudioGroups.Sounds);
            Presenter.ExitApplication();
        }

        private void CloseView()
        {
            PlayClip("Button Click", 0.0f, false, AudioGroups.Sounds);
            Presenter.Back();
        }
    }
}
