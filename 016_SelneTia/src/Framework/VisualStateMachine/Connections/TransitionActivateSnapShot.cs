/*
 * Wraps the base snapshot transition's two steps in snapshot calls. Before the view is added,
 * `Activate(false, …)` runs and the base step continues in its callback. On completion,
 * `Activate(true, …)` runs first, then the base completion. Without a component, both base steps
 * run directly.
 */
namespace SelneTia.Framework.VisualStateMachine.Connections
{
    using JalraTo.UI;
   

    public class TransitionActivateSnapShot : TransitionSnapShot
    {
        protected override void AddingView()
        {
            if (SnapShotComponent != null)
            {
                SnapShotComponent.Activate(false, () =>
                {
                    base.AddingView();
                });

                return;
            }
            base.AddingView();
        }

        protected override void Complete()
        {
            if (SnapShotComponent != null)
            {

                SnapShotComponent.Activate(true, () =>
                {
                    base.Complete();
                });
                return;
            }

            base.Complete();
        }
    }
}
