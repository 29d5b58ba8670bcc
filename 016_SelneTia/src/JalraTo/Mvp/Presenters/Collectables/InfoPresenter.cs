/*
 * Declares a popup presenter that adds nothing to BaseCollectablesPopupPresenter.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
	public class InfoPresenter : BaseCollectablesPopupPresenter
	{
	}
}
