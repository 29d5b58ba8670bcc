namespace SelneTia.JalraTo.StateMachine
{
	//generic interface to be able to give all states a default payload type
	public interface IInitializeStateHandler<TPayload>
	{
		/// <summary>
		/// Gives a state its payload before it is entered.
		/// </summary>
		void OnInitializeState(TPayload payload);
	}
}
