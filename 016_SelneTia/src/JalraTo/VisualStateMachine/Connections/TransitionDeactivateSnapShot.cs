using SelneTia.JalraTo.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
    /// <summary>
    /// 	Do the same than TransitionSnapshot but add:
    /// 		Activate and take a snapshot of _fromContainer
    /// 		Freeze or Deactivate _fromContainer at snapshot End
    /// </summary>
    public class TransitionDeactivateSnapShot : TransitionSnapShot
    {
        public TransitionDeactivateSnapShot()
        {
        }

        protected override void AddingView()
        {
            if (SnapShotComponent != null)
            {
                SnapShotComponent.Activate(false, ( () => base.AddingView()));
            }
            else
            {
                base.AddingView();
            }

        }
        
        protected override void Complete()
        {
            // The snapshot is moved to layer 9 only on devices flagged for camera freeze;
            // elsewhere completion is immediate.
            if (DeviceInfo.NeedCameraFreeze && SnapShotComponent != null)
            {
                // The base Complete runs only from the snapshot callback.
                SnapShotComponent.ActivateOnLayer(9, () => base.Complete());
            }
            else
            {
                base.Complete();
            }   
        }
    }
}
