/*
 * Offers two choices: quit the application, or log the declined close to analytics and step the
 * state machine back.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	public class ActionDialogPresenter : PresenterBehaviour
	{
		
		public void ExitApplication()
		{
			ApplicationModel.ApplicationQuit ();
		}
		
		public void Back()
		{
            AnalyticsModel.LogDeclineCloseApplication();
			Back<StateMachineEvents.Triggers>();
		}
	}
}
