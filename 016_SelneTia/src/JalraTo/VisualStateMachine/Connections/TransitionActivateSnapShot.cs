using UnityEngine;
using SelneTia.JalraTo.Utilities;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
    /// <summary>
    /// 	Do the same than TransitionSnapshot but add:
    /// 		Activate and take a snapshot of _fromContainer
    /// 		Freeze or Deactivate _fromContainer at snapshot End
    /// </summary>
    public class TransitionActivateSnapShot : TransitionSnapShot
    {
        public TransitionActivateSnapShot()
        {
        }

        /// <summary>
        /// The snapshot is activated with false before the view is added; the base adding runs only
        /// from its callback, so it waits for the snapshot.
        /// </summary>
        protected override void AddingView()
        {
            if (SnapShotComponent != null)
            {
                SnapShotComponent.Activate(false, () => base.AddingView());
            }
            else
            {
                base.AddingView();
            }
            
        }

        /// <summary>
        /// Completion is delayed until the snapshot has been activated with true; with no camera or
        /// snapshot, it completes at once.
        /// </summary>
        protected override void Complete()
        {
            if (SnapShotComponent != null)
            {
                SnapShotComponent.Activate(true, () => 
                { 
                    base.Complete();
                });
            }
            else
            {
                base.Complete();
            }
        }
    }
}
