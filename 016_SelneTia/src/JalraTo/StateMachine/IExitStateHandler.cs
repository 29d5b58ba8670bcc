/*
 * Exit counterpart of IEnterStateHandler for state machine controllers.
 */
namespace SelneTia.JalraTo.StateMachine
{
	public interface IExitStateHandler
	{

		void OnExitState();

	}
}
