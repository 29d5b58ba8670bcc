/*
 * Declares a popup presenter with no members beyond BaseCollectablesPopupPresenter.
 */
namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
	public class ItemDetailsPopupPresenter : BaseCollectablesPopupPresenter
	{
	}
}
