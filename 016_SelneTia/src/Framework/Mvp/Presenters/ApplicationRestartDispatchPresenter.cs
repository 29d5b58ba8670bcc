/*
 * Entering this state immediately dispatches RestartApp, with no payload and no shop flow change.
 */
namespace SelneTia.Framework.Mvp.Presenters
{
    using Framework.StateMachine;
    
    public class ApplicationRestartDispatchPresenter : PresenterBehaviour, IEnterStateHandler
    {
        public void OnEnterState()
        {
            this.Dispatch(StateMachineEvents.Triggers.RestartApp);
        }
    }
}
