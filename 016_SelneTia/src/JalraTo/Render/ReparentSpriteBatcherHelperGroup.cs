/*
 * A sprite batcher group that reparents sprites instead of giving them a canvas. When the helper
 * asks for a container, the group creates a RectTransform object with the helper's tag and layer
 * under the helper's parent, and places sprites in it by order index. Without a container, each
 * sprite is moved under its own parent and the group creates no object.
 */
using SelneTia.JalraTo.Util;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    internal class ReparentSpriteBatcherHelperGroup : SpriteBatcherHelperGroup
    {
        public ReparentSpriteBatcherHelperGroup(SpriteBatcherHelper spriteBatcherHelper) : base(spriteBatcherHelper)
        {
            if (spriteBatcherHelper.CreateContainerObject)
            {
                var GroupGO = new GameObject(GroupName, typeof(RectTransform));
                GroupGO.tag = spriteBatcherHelper.gameObject.tag;
                GroupGO.layer = spriteBatcherHelper.gameObject.layer;
                _transform = GroupGO.transform;
                var parent = GetParent(spriteBatcherHelper);
                if (_transform != null && parent != null)
                {
                    // Passing true keeps the container's world pose as it is parented.
                    _transform.SetParent(parent, true);
                }
            }
        }

        protected override void OnDestroy()
        { }

        public override void UpdateDepth()
        {
            SetAsLastSibling();
        }

        private void SetAsLastSibling()
        {
            if (_transform != null)
            {
                _transform.SetAsLastSibling();
            }
        }

        protected override void OnSpriteAdded(SpriteBatcherHelper helper)
        {
            if (helper.CreateContainerObject)
            {
                helper.RectTransform.SetParent(_transform, true);
                helper.RectTransform.SetSiblingIndex(helper.OrderIndex);
            }
            else
            {
                // Without a container, sprites keep their world placement and are not ordered by
                // index.
                var parent = GetParent(helper);
                helper.RectTransform.SetParent(parent, true);
            }
        }
    }
}
