/*
 * Shows an error popup whose title, message, button label, visibility and interactability all
 * follow presenter observables. Each binding is set up in Start with an immediate call and flushed
 * in OnDestroy. Clicking the continue button plays a sound and hands control to the presenter.
 */
using SelneTia.JalraTo.Audio;
using TMPro;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class DefaultErrorView : ViewBehaviour<AbstractErrorPresenter>
    {
        public TextMeshProUGUI Title;

        public TextMeshProUGUI Message;

        public TextMeshProUGUI ButtonText;

        public Button ContinueButton;

        private void Start()
        {
            InitListeners();
        }

        /// <summary>
        /// Flushes the presenter's listeners before base teardown so no callback reaches destroyed
        /// text fields.
        /// </summary>
        protected override void OnDestroy()
        {
            Presenter.ErrorMessage.FlushListeners();
            Presenter.ErrorTitle.FlushListeners();
            Presenter.ErrorButtonText.FlushListeners();
            Presenter.IsDismissable.FlushListeners();
            Presenter.IsDismissButtonEnabled.FlushListeners();
            base.OnDestroy();
        }

        /// <summary>
        /// Each text value is passed through Translate before display. IsDismissable shows or hides
        /// the continue button, while IsDismissButtonEnabled only toggles whether it can be
        /// clicked.
        /// </summary>
        protected void InitListeners()
        {
            Presenter.ErrorMessage.AddListenerAndCallIt(value => Message.SetText(Translate(value)));
            Presenter.ErrorTitle.AddListenerAndCallIt(value => Title.SetText(Translate(value)));
            Presenter.ErrorButtonText.AddListenerAndCallIt(value => ButtonText.SetText(Translate(value)));
            Presenter.IsDismissable.AddListenerAndCallIt(ContinueButton.gameObject.SetActive);
            Presenter.IsDismissButtonEnabled.AddListenerAndCallIt(interactable => ContinueButton.interactable = interactable);
        }

        public void OnButtonClick()
        {
            PlayClip("audio/Button Click");

            Presenter.Continue();
        }
    }
}
