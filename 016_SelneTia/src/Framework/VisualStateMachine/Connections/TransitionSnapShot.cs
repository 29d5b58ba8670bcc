/*
 * Base for transitions that need the 3D camera and its snapshot component, both resolved lazily
 * and cached in private fields. Camera3D finds the camera by the tag configured for Camera3D.
 * SnapShotComponent searches the camera's children and adds a component to the camera object when
 * none exists. Both log a warning and return null when the camera is not found, and the lookup is
 * retried on the next access.
 */
using SelneTia.JalraTo.Render;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.SerializedObject;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionSnapShot : StateConnectionBehaviour
    {
        private GameObject _camera3D;

        private SnapShotComponent _snapShotComponent;

        public GameObject Camera3D
        {
            get
            {
                // Unity's null check also treats a destroyed object as null, so a destroyed camera
                // is looked up again.
                if (_camera3D == null)
                {
                    _camera3D = GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Camera3D));
                    if (_camera3D == null)
                    {
                        Log.Warn(this,"didnt find camera3D gameobject with tag is null");
                    }
                }
                return _camera3D;
            }
        }

        protected SnapShotComponent SnapShotComponent
        {
            get
            {
                if (_snapShotComponent == null)
                {
                    if (Camera3D != null)
                    {
                        _snapShotComponent = Camera3D.GetComponentInChildren<SnapShotComponent>();

                        if(_snapShotComponent == null)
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
