namespace SelneTia.JalraTo.StateMachine
{
	/// <summary>
	/// Runs after every controller's enter callback in the same tick.
	/// </summary>
	public interface IEnterStateFinallyHandler
	{

		//sometimes it is necessary that a certain state machine is executed until the end of the tick
		//because the information needed is only available after all controllers have given callbacks

		void OnEnterStateFinally();

	}
}
