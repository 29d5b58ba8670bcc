/*
 * Marks a UI object to be moved into a named shared group while it keeps tracking its original
 * parent. `Activate` starts a coroutine that waits a frame, then records the parent and the
 * object's local position and rotation. It waits one more frame and registers with the
 * `SpriteBatcherComponent` singleton, which reparents the object. After that, `UpdateSprite` runs
 * from the group every `LateUpdate`: it mirrors the parent's active state and places the object
 * where its recorded local pose would put it under that parent. Destroying the helper unregisters
 * it and lets an empty group be dropped.
 */
namespace SelneTia.JalraTo.Render
{
    using System.Collections;
    using Utilities;
    using Utilities.CoroutineScheduler;
    using UnityEngine;

    /// <summary>
    /// Sprite batcher helper component
    /// </summary>
    public class SpriteBatcherHelper : MonoBehaviour
    {
        /// <summary>
        /// Helpers with the same name share one group and one container.
        /// </summary>
        public string GroupName = "Group";
        /// <summary>
        /// Group order among containers; only the first helper of a group sets it.
        /// </summary>
        public int GroupOrderIndex;
        /// <summary>
        /// Sibling index given to this object inside the group container.
        /// </summary>
        public int OrderIndex;
        /// <summary>
        /// Adds a `CanvasGroup` that does not block raycasts to a newly created container.
        /// </summary>
        public bool CreateCanvas = true;
        /// <summary>
        /// Name at which the level-0 parent search stops climbing.
        /// </summary>
        public string RootName = "Canvas";
        /// <summary>
        /// 0 climbs to a `Canvas`, the root or `RootName`; n climbs at most n levels when choosing
        /// the container's parent.
        /// </summary>
        public int HierarchyParentLevel;
        /// <summary>
        /// For a reparenting group: the sprites go under a container object of the group, not straight under their parent.
        /// </summary>
        public bool CreateContainerObject = true;

        private RectTransform _parentTransform;
        private Vector3 _localPosition;
        private Quaternion _localRotation;
        private RectTransform _transform;
        private RectTransform _tagObjectTransform;
        private int _currentParentChildNumber;

        private bool _initialized;
        public bool AutomaticallyActivateOnStart;

        /// <summary>
        /// Gets the rect transform.
        /// </summary>
        /// <value>The rect transform.</value>
        public RectTransform RectTransform
        {
            get
            {
                if (_transform == null)
                {
                    _transform = (RectTransform)transform;
                }

                return _transform;
            }
        }

        /// <summary>
        /// Gets the parent rect transform.
        /// </summary>
        /// <value>The parent rect transform.</value>
        public RectTransform ParentRectTransform
        {
            get
            {
                // Cached on first read. `AddToSpriteBatcherComponent` sets it before the object is
                // reparented, so it keeps the original parent rather than the group container.
                if (_parentTransform == null)
                {
                    _parentTransform = (RectTransform)RectTransform.parent;
                }

                return _parentTransform;
            }
        }

        private void Start()
        {
            if (AutomaticallyActivateOnStart)
            {
                Activate();
            }
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        public void Activate()
        {
            CoroutineScheduler.Instance.RunCoroutine(
                AddToSpriteBatcherComponent(),
                CoroutineScheduler.CoroutineGroupType.LobbyGroup,
                null,
                null);
        }

        /// <summary>
        /// Disactivates this instance.
        /// </summary>
        public void Disactivate()
        {
            // Removal goes through the group, which also destroys this game object. `CheckGroup`
            // then drops the group if it became empty.
            SpriteBatcherComponent.Instance.Remove(this);
            SpriteBatcherComponent.Instance.CheckGroup(GroupName);
        }

        private IEnumerator AddToSpriteBatcherComponent()
        {
            yield return new WaitForEndOfFrame();
            // Unity's `== null` is true once the component is destroyed, so registration stops if
            // the object went away during the wait.
            if (this == null) yield break;

            _transform = (RectTransform)transform;
            _parentTransform = (RectTransform)_transform.parent;

            // Pose relative to the original parent. `UpdateSprite` reapplies it every frame once
            // the object lives under the group container.
            _localPosition = RectTransform.localPosition;
            _localRotation = RectTransform.localRotation;

            yield return new WaitForEndOfFrame();
            if (this == null) yield break;

            SpriteBatcherComponent.Instance.Add(this);
            _initialized = true;
        }

        /// <summary>
        /// Updates the sprite.
        /// </summary>
        public void UpdateSprite()
        {
            // An initialized helper whose original parent has been destroyed removes itself, which
            // also destroys its own game object.
            if (_parentTransform == null && _initialized)
            {
                SpriteBatcherComponent.Instance.Remove(this);
                return;
            }

            bool activeInHierarchy = ParentRectTransform.gameObject.activeInHierarchy;
            var selfActiveInHierarchy = gameObject.activeSelf;

            // The object's own active flag follows the original parent's `activeInHierarchy`.
            // Example: hiding the panel that held the sprite also hides the sprite inside the
            // group container.
            if (activeInHierarchy != selfActiveInHierarchy)
            {
                gameObject.SetActive(activeInHierarchy);
                selfActiveInHierarchy = activeInHierarchy;
            }

            if (selfActiveInHierarchy)
            {
                var parentLocalToWorld = ParentRectTransform.localToWorldMatrix;
                // The recorded local position goes through the parent's local-to-world matrix, so
                // the parent's movement, rotation and scale all shift the sprite. Rotation
                // combines the parent's world rotation with the recorded local one; the object's
                // own scale is not changed.
                Vector3 targetWorldPosition = parentLocalToWorld.MultiplyPoint(_localPosition);

                RectTransform.position = targetWorldPosition;
                RectTransform.rotation = _parentTransform.rotation * _localRotation;
            }
        }

        /// <summary>
        /// Destroying the helper unregisters it and removes its group if that group is now empty.
        /// </summary>
        private void OnDestroy()
        {
            Disactivate();
        }
    }
}
