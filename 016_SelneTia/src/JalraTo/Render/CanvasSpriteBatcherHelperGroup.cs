/*
 * A sprite batcher group that puts its sprites under a new GameObject with its own Canvas. The new
 * object copies the helper's tag and layer, and the canvas gets extra shader channels enabled.
 * When the parent canvas is world-space, the new canvas is detached and given that canvas's
 * camera, position, rotation and scale. If the parent canvas has a CanvasUpdaterSetter, the new
 * canvas is registered with it and removed again in OnDestroy. UpdateDepth moves the group to the
 * last sibling and sets the canvas sorting order to the group's order index.
 */
using SelneTia.JalraTo.Util;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    internal class CanvasSpriteBatcherHelperGroup : SpriteBatcherHelperGroup
    {
        private Canvas _canvas;
        private CanvasUpdaterSetter _canvasUpdater;
        /// <summary>
        /// Because this constant is false, the detach-and-register branch in the constructor and
        /// the sorting-order update in UpdateDepth always run.
        /// </summary>
        private const bool _parentedCanvases = false;

        public CanvasSpriteBatcherHelperGroup(SpriteBatcherHelper spriteBatcherHelper) : base(spriteBatcherHelper)
        {
            var GroupGO = new GameObject(GroupName, typeof(RectTransform));
            GroupGO.tag = spriteBatcherHelper.gameObject.tag;
            GroupGO.layer = spriteBatcherHelper.gameObject.layer;
            _transform = GroupGO.transform;
            _canvas = GroupGO.AddComponent<Canvas>();
            _canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.Normal;
            _canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord1;
            _canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord2;
            _canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.Tangent;
            var parent = GetParent(spriteBatcherHelper);
            if (_transform != null && parent != null)
            {
                // After parenting, the group sits at the world origin with no rotation and unit
                // local scale, wherever its parent is placed.
                _transform.SetParent(parent);
                _transform.position = Vector3.zero;
                _transform.rotation = Quaternion.identity;
                _transform.localScale = Vector3.one;
            }
            if (_parentedCanvases == false)
            {
                var parentCanvas = GetParentCanvas(spriteBatcherHelper);
                if (parentCanvas != null)
                {
                    if (parentCanvas.renderMode == RenderMode.WorldSpace)
                    {
                        // Detached to the scene root, the new canvas becomes its own world-space
                        // root, and it is then positioned to match the parent canvas below.
                        _transform.SetParent(null, true);
                        _canvas.renderMode = RenderMode.WorldSpace;
                        _canvas.worldCamera = parentCanvas.worldCamera;
                        var rectTransform = parentCanvas.GetComponent<RectTransform>();
                        if (rectTransform != null)
                        {
                            _transform.SetPositionAndRotation(rectTransform.position, rectTransform.rotation);
                            _transform.localScale = rectTransform.localScale;
                        }
                    }
                    _canvasUpdater = parentCanvas.GetComponent<CanvasUpdaterSetter>();
                    if (_canvasUpdater != null)
                    {
                        _canvasUpdater.AddCanvasToUpdates(_canvas);
                    }
                }
            }
        }

        public static bool ParentedCanvases => _parentedCanvases;

        protected override void OnDestroy()
        {
            if (_canvasUpdater != null)
            {
                _canvasUpdater.RemoveCanvasFromUpdates(_canvas);
            }
        }

        protected override void OnSpriteAdded(SpriteBatcherHelper helper)
        {
            helper.RectTransform.SetParent(_transform);
            // The sibling index follows the helper's OrderIndex, so hierarchy order inside the
            // group, which sets UI draw order, matches it.
            helper.RectTransform.SetSiblingIndex(helper.OrderIndex);
        }

        public override void UpdateDepth()
        {
            SetAsLastSibling();
            if (ParentedCanvases == false)
            {
                if (_canvas != null)
                {
                    _canvas.sortingOrder = GroupOrderIndex;
                }
            }
        }

        private void SetAsLastSibling()
        {
            if (_transform != null)
            {
                _transform.SetAsLastSibling();
            }
        }
    }
}
