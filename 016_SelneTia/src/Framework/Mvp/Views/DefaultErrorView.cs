/*
 * Binds an error presenter's observable title, message, dismissable flag and button-enabled flag
 * to UI texts and a continue button, and passes continue clicks on to the presenter.
 */
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Views;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.Framework.Mvp.Views
{
    public class DefaultErrorView : ViewBehaviour<AbstractErrorPresenter>
    {
        public Text Title;
        public Text Message;
        public Button ContinueButton;

        void Start()
        {
            InitListeners();
        }

        void OnDestroy()
        {
            // Flushes the listeners of the four values bound in InitListeners once this view is
            // destroyed.
            Presenter.ErrorMessage.FlushListeners();
            Presenter.ErrorTitle.FlushListeners();
            Presenter.IsDismissable.FlushListeners();
            Presenter.IsDismissButtonEnabled.FlushListeners();
        }

        protected void InitListeners()
        {
            // AddListenerAndCallIt also applies the current value, so the texts are filled at
            // once; title and message go through Translate.
            Presenter.ErrorMessage.AddListenerAndCallIt(value => Message.text = Translate(value));

            Presenter.ErrorTitle.AddListenerAndCallIt(value => Title.text = Translate(value));

            // IsDismissable shows or hides the whole button, while IsDismissButtonEnabled only
            // sets whether it can be pressed.
            Presenter.IsDismissable.AddListenerAndCallIt(ContinueButton.gameObject.SetActive);

            Presenter.IsDismissButtonEnabled.AddListenerAndCallIt(interactable => ContinueButton.interactable = interactable);
        }

        public void OnButtonClick()
        {
            PlayClip("Button Click", 0, false, AudioGroups.Sounds);
            Presenter.Continue();
        }
    }
}
