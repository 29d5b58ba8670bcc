/*
 * Extends the snapshot transition in two ways. Before the view is added, the snapshot is switched
 * off. On devices flagged NeedCameraFreeze, the snapshot is activated on layer 9 before the base
 * completion runs. Wherever the snapshot is used, the base step is deferred into the snapshot's
 * callback.
 */
using SelneTia.Framework.Utilities;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionDeactivateSnapShot : TransitionSnapShot
    {
        protected override void AddingView()
        {
            if (SnapShotComponent != null)
            {
                SnapShotComponent.Activate(false, () =>
                {
                    base.AddingView();
                });
            }
            else
            {
                base.AddingView();
            }
        }

        protected override void Complete()
        {
            if(DeviceInfo.NeedCameraFreeze)
            {
                SnapShotComponent.ActivateOnLayer(9, () =>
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
