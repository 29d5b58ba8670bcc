/*
 * On entering its state, fills a native dialog from the presenter and shows it. An error, if
 * present, takes precedence over a required new version.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;

namespace SelneTia.JalraTo.Views
{
	public class CashmanNativeDialogView : ViewBehaviour<CashmanNativeDialogPresenter>, IEnterStateHandler
    {
        public void OnEnterState()
        {
            string title = string.Empty;
            string description = string.Empty;
            string okButton = string.Empty;

            if (Presenter.Error.Value != null)
            {
                // An empty error title stays empty and is not translated.
                if (!string.IsNullOrEmpty(Presenter.Error.Value.Title))
                    title = Translate(Presenter.Error.Value.Title);

                description = Translate(Presenter.Error.Value.Description);
                // Errors that implement the custom-label interface supply their own key, and any
                // other error uses ERROR_GENERIC_BUTTON_TEXT; either key is then translated.
                var dismissButtonLabel = !(Presenter.Error.Value is Mvp.Models.Message.ICustomDismissButtonLabelError) ? "ERROR_GENERIC_BUTTON_TEXT" : ((Mvp.Models.Message.ICustomDismissButtonLabelError)Presenter.Error.Value).DismissButtonLabel;
                okButton = Translate(dismissButtonLabel);
            }
            else if (Presenter.HasNewVersionRequired)
            {
                // The update case uses fixed, untranslated strings, and the description stays
                // empty when the message is empty.
                title = "UPDATE REQUIRED";

                if (!string.IsNullOrEmpty(Presenter.NewVersionRequired.Value.Message))
                    description = Presenter.NewVersionRequired.Value.Message;

                okButton = "UPDATE";
            }


            Presenter.SetNativeDialogText(AbstractCashmanNativeDialogPresenter.DialogType.SubmitTitleMessage, title, description, string.Empty, string.Empty, okButton);
            Presenter.ShowDialog(OnDialogCallback);
        }

        /// <summary>
        /// The user's choice is ignored; the presenter's callback runs the same way for either
        /// answer.
        /// </summary>
        private void OnDialogCallback(bool decision)
        {
            Presenter.ExecuteDialogOnCallback();
        }

    }
}
