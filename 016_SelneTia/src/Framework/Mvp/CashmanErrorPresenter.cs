/*
 * Fills the error view's title and message from the current error whenever it changes, and always
 * lets the player dismiss it.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp
{
	public class CashmanErrorPresenter : AbstractErrorPresenter
	{
		public CashmanErrorPresenter ()
		{

		}

		protected override void OnErrorChanged()
		{
			errorTitle.Value = currentError.Title;
			errorMessage.Value = currentError.Description;
			isDismissable.Value = true;
		}
	}
}
