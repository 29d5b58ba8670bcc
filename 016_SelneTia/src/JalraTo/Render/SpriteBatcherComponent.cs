/*
 * Moves UI sprites out of their own hierarchy into shared containers, one container per group
 * name, while each sprite keeps following its original parent. A singleton component keys groups
 * by name and creates a group when the first helper of that name arrives. It re-sorts all groups
 * by `GroupOrderIndex` whenever a group is added or removed, and drops a group once it is empty.
 * Every `LateUpdate` it walks the sorted groups, and each group tells its helpers to copy their
 * original parent's pose and active state.
 */
namespace SelneTia.JalraTo.Render
{
    using System.Collections.Generic;
    using System.Linq;
    using Utilities;
    using UnityEngine;

    /// <summary>
    /// Sprite batcher helper group
    /// </summary>
    public class SpriteBatcherHelperGroup
    {
        /// <summary>
        /// Dictionary key in `SpriteBatcherComponent`, copied from the first helper of the group.
        /// </summary>
        public string GroupName;

        /// <summary>
        /// Registered helpers; `Add` ignores duplicates, so each helper appears at most once.
        /// </summary>
        private readonly List<SpriteBatcherHelper> _spriteBatcherHelpers = new List<SpriteBatcherHelper>();
        /// <summary>
        /// Container the helpers are reparented under. `Destroy` removes its game object together
        /// with the group.
        /// </summary>
        protected Transform _transform;
        private int _groupOrderIndex;
        private int _currentParentChildNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpriteBatcherHelperGroup"/> class.
        /// </summary>
        /// <param name="spriteBatcherHelper">The sprite batcher helper.</param>
        public SpriteBatcherHelperGroup(SpriteBatcherHelper spriteBatcherHelper)
        {
            // Name and order come from the first helper only. Later helpers with a different
            // `GroupOrderIndex` do not change the group's order.
            GroupName = spriteBatcherHelper.GroupName;
            _groupOrderIndex = spriteBatcherHelper.GroupOrderIndex;

            // The Canvas and Reparent groups build their own container.
            if (GetType() != typeof(SpriteBatcherHelperGroup))
            {
                return;
            }

            // The container copies the first helper's tag and layer and is given a
            // `RectTransform`, so `_transform` can be cast to `RectTransform` below.
            var gameObject = new GameObject(GroupName, typeof(RectTransform));
            gameObject.tag = spriteBatcherHelper.gameObject.tag;
            gameObject.layer = spriteBatcherHelper.gameObject.layer;

            if (spriteBatcherHelper.CreateCanvas)
            {
                CanvasGroup cg = gameObject.AddComponent<CanvasGroup>();
                // With `CreateCanvas` set, the container gets a `CanvasGroup` that does not block
                // raycasts. No `Canvas` component is added here.
                cg.blocksRaycasts = false;
            }

            var parentRect = GetParent(spriteBatcherHelper);

            _transform = (RectTransform)gameObject.transform;
            _transform.SetParent(parentRect);
            _transform.position = Vector3.zero;
            _transform.rotation = Quaternion.identity;
            _transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The object a group of this helper is put under.
        /// </summary>
        protected static RectTransform GetParent(SpriteBatcherHelper spriteBatcherHelper)
        {
            var parentRect = spriteBatcherHelper.ParentRectTransform;
            // Starts from the helper's own parent. At level 0 it climbs until it reaches an object
            // with a `Canvas`, the root, or an object named `RootName`. Otherwise it climbs at
            // most that many levels, stopping early at a `Canvas` or the root. Example: level 2
            // with parent A inside B inside C, and no canvases, returns C.
            if (spriteBatcherHelper.HierarchyParentLevel == 0)
            {
                while (parentRect.GetComponent<Canvas>() == null
                    && parentRect.parent != null
                    && parentRect.name != spriteBatcherHelper.RootName)
                {
                    parentRect = (RectTransform)parentRect.parent;
                }
            }
            else
            {
                for (int i = 0; i < spriteBatcherHelper.HierarchyParentLevel; i++)
                {
                    if (parentRect.GetComponent<Canvas>() == null
                        && parentRect.parent != null)
                    {
                        parentRect = (RectTransform)parentRect.parent;
                    }
                    else break;
                }
            }
            return parentRect;
        }

        /// <summary>
        /// The canvas the group's parent is drawn in, or null.
        /// </summary>
        protected static Canvas GetParentCanvas(SpriteBatcherHelper spriteBatcherHelper)
        {
            // `GetComponentInParent` also checks the object itself, so a parent that carries a
            // `Canvas` returns its own.
            var parent = GetParent(spriteBatcherHelper);
            return parent != null ? parent.GetComponentInParent<Canvas>() : null;
        }

        public int GroupOrderIndex
        {
            get
            {
                return _groupOrderIndex;
            }
        }

        /// <summary>
        /// Counts the registered entries, including helpers destroyed without going through
        /// `Remove`. `CheckGroup` drops the group only when this reaches 0.
        /// </summary>
        public int NumberOfSprites
        {
            get
            {
                return _spriteBatcherHelpers.Count;
            }
        }

        /// <summary>
        /// Destroy this instance.
        /// </summary>
        public void Destroy()
        {
            // `OnDestroy` runs first, so a subclass can clean up while the container still exists.
            OnDestroy();
            if (_transform != null)
            {
                GameObject.Destroy(_transform.gameObject);
            }
        }

        public void SetAsLastSibling()
        {
            _transform.SetAsLastSibling();
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Puts the group in its place among the groups, after the ones before it.
        /// </summary>
        public virtual void UpdateDepth()
        {
            // `UpdateGroups` calls this on each group in ascending `GroupOrderIndex`. After the
            // pass, containers sharing a parent are ordered by index, with the highest last and
            // drawn last in UI order.
            SetAsLastSibling();
        }

        /// <summary>
        /// The helper keeps its world position when moved under the container, and `OrderIndex`
        /// sets its place among the container's children.
        /// </summary>
        protected virtual void OnSpriteAdded(SpriteBatcherHelper helper)
        {
            helper.RectTransform.SetParent(_transform, true);
            helper.RectTransform.SetSiblingIndex(helper.OrderIndex);
        }

        /// <summary>
        /// Removes the specified helper.
        /// </summary>
        /// <param name="helper">The helper.</param>
        public void Remove(SpriteBatcherHelper helper)
        {
            if (_spriteBatcherHelpers.Contains(helper))
            {
                _spriteBatcherHelpers.Remove(helper);

                // Removing a helper also destroys its game object. A helper that is not in the
                // list is left untouched.
                if (helper.gameObject != null)
                {
                    GameObject.Destroy(helper.gameObject);
                }
            }
        }

        /// <summary>
        /// Adds the specified helper.
        /// </summary>
        /// <param name="helper">The helper.</param>
        public void Add(SpriteBatcherHelper helper)
        {
            // Duplicates are ignored, so a helper is reparented only on its first add.
            if (!_spriteBatcherHelpers.Contains(helper))
            {
                _spriteBatcherHelpers.Add(helper);
                OnSpriteAdded(helper);
            }
        }

        /// <summary>
        /// Updates the sprites.
        /// </summary>
        public void Update()
        {
            // Null entries are skipped; in Unity this includes helpers whose objects have been
            // destroyed.
            for (int i = 0; i < _spriteBatcherHelpers.Count; i++)
            {
                var spriteBatcherHelper = _spriteBatcherHelpers[i];
                if (spriteBatcherHelper != null)
                {
                    spriteBatcherHelper.UpdateSprite();
                }
            }
        }
    }

    /// <summary>
    /// Sprite batcher component class
    /// </summary>
    public class SpriteBatcherComponent : MonoBehaviour
    {
        #region singleton and fields

        private static SpriteBatcherComponent _instance;
        /// <summary>
        /// Created on first access with a new game object. It is created again if the previous
        /// instance was destroyed, since Unity's `== null` is true for destroyed objects.
        /// </summary>
        public static SpriteBatcherComponent Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject gameObject = new GameObject("SpriteBatcherComponent");
                    _instance = gameObject.AddComponent<SpriteBatcherComponent>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Groups sorted by `GroupOrderIndex` and rebuilt by `UpdateGroups` when a group is added
        /// or removed. It stays null until the first group exists, and `LateUpdate` walks it.
        /// </summary>
        private SpriteBatcherHelperGroup[] _spriteBatcherHelperGroupsOrderedArray;
        private readonly Dictionary<string, SpriteBatcherHelperGroup> _spriteBatcherHelperGroups = new Dictionary<string, SpriteBatcherHelperGroup>();

        #endregion

        #region logic methods

        /// <summary>
        /// Removes the specified helper.
        /// </summary>
        /// <param name="helper">The helper.</param>
        public void Remove(SpriteBatcherHelper helper)
        {
            if (!_activated)
            {
                return;    
            }

            SpriteBatcherHelperGroup helperGroup;
            // A helper whose group name is unknown is ignored. A group emptied here stays until
            // `CheckGroup` is called for its name.
            if (_spriteBatcherHelperGroups.TryGetValue(helper.GroupName, out helperGroup))
            {
                helperGroup.Remove(helper);
            }
        }

        /// <summary>
        /// Adds the specified helper.
        /// </summary>
        /// <param name="helper">The helper.</param>
        public void Add(SpriteBatcherHelper helper)
        {
            if (!_activated)
            {
                return;
            }

            SpriteBatcherHelperGroup helperGroup;
            // The first helper of a name creates the group, which takes its name, order and
            // container settings from that helper. The order is recomputed before the helper
            // itself is added.
            if (!_spriteBatcherHelperGroups.TryGetValue(helper.GroupName, out helperGroup))
            {
                helperGroup = new SpriteBatcherHelperGroup(helper);
                _spriteBatcherHelperGroups.Add(helper.GroupName, helperGroup);

                UpdateGroups();
            }

            helperGroup.Add(helper);
        }

        private void UpdateGroups()
        {
            if (!_activated)
            {
                return;
            }


            // Sorts ascending by `GroupOrderIndex`. Example: groups with indices 2, 0, 1 end up in
            // the order 0, 1, 2, and `UpdateDepth` runs in that order.
            _spriteBatcherHelperGroupsOrderedArray = _spriteBatcherHelperGroups.OrderBy(x => x.Value.GroupOrderIndex)
                .ToDictionary(t => t.Key, t => t.Value).Values.ToArray();

            for (int i = 0; i < _spriteBatcherHelperGroupsOrderedArray.Length; i++)
            {
                _spriteBatcherHelperGroupsOrderedArray[i].UpdateDepth();
            }
        }

        /// <summary>
        /// Checks the group.
        /// </summary>
        public void CheckGroup(string groupName)
        {
            if (!_activated)
            {
                return;
            }

            SpriteBatcherHelperGroup group;
            // Only an empty group is removed. Its name leaves the dictionary, its container is
            // destroyed, and the sorted array is rebuilt so `LateUpdate` no longer visits it.
            if (_spriteBatcherHelperGroups.TryGetValue(groupName, out group))
            {
                if (group.NumberOfSprites == 0)
                {
                    _spriteBatcherHelperGroups.Remove(groupName);
                    group.Destroy();
                    UpdateGroups();
                }
            }
        }

        private bool _activated = true;

        /// <summary>
        /// Lates the update.
        /// </summary>
        public void LateUpdate()
        {
            if (!_activated)
            {
                return;
            }


            // `LateUpdate` runs after every `Update` of the frame, so the sprites copy parent
            // poses set during `Update`.
            if (_spriteBatcherHelperGroupsOrderedArray != null)
            {
                for (int i = 0; i < _spriteBatcherHelperGroupsOrderedArray.Length; i++)
                {
                    var spriteBatcherHelperGroup = _spriteBatcherHelperGroupsOrderedArray[i];
                    if (spriteBatcherHelperGroup != null)
                    {
                        spriteBatcherHelperGroup.Update();
                    }
                }
            }
        }

        #endregion
    }
}
