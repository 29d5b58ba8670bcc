namespace SelneTia.JalraTo.StateMachine
{
	//the basic Statemachine controller enter interface
	public interface IEnterStateHandler
	{

		/// <summary>
		/// Called when the state is entered.
		/// </summary>
		void OnEnterState();

	}
}
