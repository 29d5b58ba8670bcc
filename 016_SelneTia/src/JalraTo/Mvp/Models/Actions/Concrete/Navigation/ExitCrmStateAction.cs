/*
 * Calls the presenter's Back and completes immediately; ProcessNavigationFromCrmAction queues it
 * to leave the CRM state.
 */
using SelneTia.JalraTo.Mvp.Models.Game;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class ExitCrmStateAction : AbstractAction, IPresenterDependentAction
    {
        private readonly int _priority;

        public ExitCrmStateAction(int priority)
        {
            _priority = priority;
        }

        public override int Priority => _priority;

        public IBaseScreenPresenter BaseScreenPresenter { protected get; set; }

        public override void InternalExecute()
        {
            BaseScreenPresenter.Back();
            Complete();
        }

        public override string ToString()
        {
            return "[Exit Crm State]";
        }
    }
}
