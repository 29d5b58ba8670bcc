/*
 * Offers two choices: dispatch the BackToLobby trigger with no payload, or step back to the
 * previous state.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	public class AndroidBackToLobbyPresenter : PresenterBehaviour
	{
		public void BackToLobby()
		{
			Dispatch (StateMachineEvents.Triggers.BackToLobby, null);
		}
		
		public void Back()
		{
			Back<StateMachineEvents.Triggers>();
		}
	}
}
