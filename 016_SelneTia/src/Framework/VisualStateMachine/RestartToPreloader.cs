/*
 * Entering its state immediately dispatches the ToPreloader trigger, with no other work.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;

namespace SelneTia.Framework.VisualStateMachine
{
    public class RestartToPreloader: PresenterBehaviour, IEnterStateHandler
    {
        public void OnEnterState()
        {
            Dispatch(StateMachineEvents.Triggers.ToPreloader);
        }
    }
}
