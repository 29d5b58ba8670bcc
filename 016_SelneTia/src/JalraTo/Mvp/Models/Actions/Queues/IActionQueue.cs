/*
 * A queue that is itself an action, takes a presenter and a locator, and can add, purge, pause and
 * resume its actions.
 */
namespace SelneTia.JalraTo.Mvp.Models.Actions.Queues
{
    public interface IActionQueue : IAction, IPresenterDependentAction, ILocatorDependentAction
    {
        bool Paused { get; }

        bool AutoExecute { set; }

        int Count { get; }

        void AddAction(IAction action);

        void Purge();

        void Pause();

        void Resume();
    }
}
