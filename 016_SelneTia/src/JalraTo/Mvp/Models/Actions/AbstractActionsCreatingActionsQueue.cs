/*
 * A persistent FIFO queue that fills itself on its first Execute. CreateActions runs once, before
 * the base class starts working through the queue.
 */
using SelneTia.JalraTo.Mvp.Models.Actions.Queues;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public abstract class AbstractActionsCreatingActionsQueue : FifoActionQueue
    {
        public override bool IsPersistent
        {
            get { return true; }
        }

        private bool _actionsCreated;

        protected AbstractActionsCreatingActionsQueue(string id, int priority = 0) : base(id, priority)
        {
            
        }

        public override void Execute()
        {
            if (!_actionsCreated)
            {
                CreateActions();
                // The flag is set after CreateActions, so if that call throws, the next Execute
                // tries again.
                _actionsCreated = true;
            }
            
            base.Execute();
        }

        protected abstract void CreateActions();
    }
}
