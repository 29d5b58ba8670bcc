/*
 * Declares a state initialization callback that takes a typed payload; the in modifier makes it
 * contravariant in TPayload.
 */
namespace SelneTia.Framework.StateMachine
{
	public interface IInitializeStateHandler<in TPayload>
	{
		void OnInitializeState(TPayload payload);
	}
}
