/*
 * Fills the bound error fields from the current error whenever it changes, and always allows
 * dismissal. The button label comes from the error when it implements
 * ICustomDismissButtonLabelError, otherwise from the generic translation key.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Presenters;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanErrorPresenter : AbstractErrorPresenter
    {
        protected override void OnErrorChanged()
        {
            errorTitle.Value = currentError.Title;
            errorMessage.Value = currentError.Description;
            errorButtonText.Value = !(currentError is ICustomDismissButtonLabelError) ? TranslationKeys.ERROR_GENERIC_BUTTON_TEXT.ToString() : ((ICustomDismissButtonLabelError)currentError).DismissButtonLabel;
            isDismissable.Value = true;
        }
    }
}
