/*
 * Declares a parameterless callback for exiting a state.
 */
namespace SelneTia.Framework.StateMachine
{
	public interface IExitStateHandler
	{
		void OnExitState();
	}
}
