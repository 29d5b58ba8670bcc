/*
 * Base for transitions that need the 3D camera and a snapshot component on it. Both are looked up
 * on first use and cached. The camera is found by the tag that TagSettings maps to Camera3D, and
 * the snapshot component is taken from the camera's children or added to the camera when none
 * exists. A missing camera logs a warning and leaves both results null, and the lookup is retried
 * on the next access.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Render;
using static SelneTia.JalraTo.SerializedObject.TagSettings;
using UnityEngine;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
    public class TransitionSnapShot : StateConnectionBehaviour
    {
        private GameObject _camera3D;

        public GameObject Camera3D
        {
            get
            {
                if (_camera3D == null)
                {
                    _camera3D = GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(Tag.Camera3D));
                    if (_camera3D == null)
                    {
                        Log.Warn(this, "didnt find camera3D gameobject with tag is null");
                    }
                }
                return _camera3D;
            }
        }

        private SnapShotComponent _snapShotComponent;

        protected SnapShotComponent SnapShotComponent
        {
            get
            {
                if (_snapShotComponent == null)
                {
                    if (Camera3D != null)
                    {
                        _snapShotComponent = Camera3D.GetComponentInChildren<SnapShotComponent>();
                        if (_snapShotComponent == null)
                        {
                            _snapShotComponent = Camera3D.AddComponent<SnapShotComponent>();
                        }

                    }
                    else
                    {
                        Log.Warn(this, "didnt find camera3D gameobject with tag is null");
                    }
                }
                return _snapShotComponent;
            }
        }
    }
}
