/*
 * Binds RecoveryFailedPresenter to a view with no behaviour of its own.
 */
using SelneTia.JalraTo.Mvp.Presenters.Recovery;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Views.Recovery
{
	public class RecoveryFailedView : ViewBehaviour<RecoveryFailedPresenter>
	{
	}
}
