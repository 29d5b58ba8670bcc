/*
 * Shows the presenter's blocked-user message each time the view is enabled; its button asks the
 * presenter to quit the application.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
	public class UserBlockedView : ViewBehaviour<UserBlockedPresenter>
	{
		public Text UserBlockedText;

		void OnEnable()
		{
            UserBlockedText.text = Presenter.UserBlockedText();
		}

		public void OnButtonClick()
		{
			Presenter.ApplicationQuit();
		}
	}
}
