/*
 * Declares a parameterless callback for entering a state.
 */
namespace SelneTia.Framework.StateMachine
{
	public interface IEnterStateHandler
	{
		void OnEnterState();
	}
}
