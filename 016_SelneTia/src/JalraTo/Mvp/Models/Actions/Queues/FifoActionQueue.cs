/*
 * Runs actions in insertion order by ignoring each action's own priority and keying them 10, 9, 8
 * and downward, so earlier additions get the higher key.
 */
namespace SelneTia.JalraTo.Mvp.Models.Actions.Queues
{
    public class FifoActionQueue : PriorityActionQueue
    {
        private int _currentPriority = 10;

        public FifoActionQueue(string id, int priority = 0)
            : base(id, priority)
        {
        }

        protected override void InsertAction(IAction action)
        {
            ActionsQueue.Add(new System.Collections.Generic.KeyValuePair<int, IAction>(_currentPriority--, action));
        }
    }
}
