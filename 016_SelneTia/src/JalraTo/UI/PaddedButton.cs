/*
 * Keeps a proxy child RectTransform stretched over the button and grown outward on each side by
 * PixelPadding. Padding, size and parent changes all lead to UpdateProxyRectTransform, which keeps
 * the proxy as the last child and sets its offsets. SetupProxyRectTransform reparents and resets
 * the proxy when it has moved. The button destroys its proxy in OnDestroy.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    [AddComponentMenu("UI/PaddedButton", 20)]
    public partial class PaddedButton : Button
    {
        /// <summary>
        /// Corner indices in the order RectTransform.GetWorldCorners fills its array.
        /// </summary>
        private const int BottomLeft = 0;
        private const int TopLeft = 1;
        private const int TopRight = 2;
        private const int BottomRight = 3;

        [SerializeField]
        private bool _createProxyEventTrigger;
        private RectTransform _proxyRectTransform;

        [SerializeField]
        private RectPadding _pixelPadding = new RectPadding();
        public RectPadding PixelPadding
        {
            get
            {
                return _pixelPadding;
            }
            set
            {
                // The proxy is refreshed only when SetClass returns true.
                if (CSharpExtensions.SetClass(ref _pixelPadding, value))
                    UpdateProxyRectTransform();
            }
        }

        protected override void Start()
        {
            base.Start();

            // With the flag off this path creates no proxy, and each proxy method skips a null
            // _proxyRectTransform.
            if (_createProxyEventTrigger)
                CreateEventTriggerProxy();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            UpdateProxyRectTransform();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            UpdateProxyRectTransform();
        }

        protected override void OnDestroy()
        {
            if (_proxyRectTransform != null)
            {
                // Destroy is deferred and allowed only in play mode, so edit mode uses
                // DestroyImmediate. The listener is detached first so the dying proxy no longer
                // calls EnforceProxyParenting.
                if (Application.isPlaying)
                {
                    var proxyGraphic = _proxyRectTransform.GetComponent<ProxyGraphic>();

                    if (proxyGraphic != null)
                        proxyGraphic.RemoveParentChangedListener(EnforceProxyParenting);

                    Destroy(_proxyRectTransform.gameObject);
                }
                else
                {
                    DestroyImmediate(_proxyRectTransform.gameObject);
                }
            }

            base.OnDestroy();
        }

        private void SetupProxyRectTransform()
        {
            _proxyRectTransform.SetParent(transform, true);
            // As the last sibling, the proxy draws over the button's other children and is raycast
            // before them.
            _proxyRectTransform.SetAsLastSibling();

            _proxyRectTransform.localPosition = Vector3.zero;
            _proxyRectTransform.localScale = Vector3.one;
            _proxyRectTransform.localRotation = Quaternion.identity;

            // Anchors stretch over the whole button, so the offsets alone set how far the proxy
            // reaches past each edge.
            _proxyRectTransform.anchorMin = Vector2.zero;
            _proxyRectTransform.anchorMax = Vector2.one;

            var rectTransform = GetComponent<RectTransform>();
            _proxyRectTransform.pivot = AlignPivot(rectTransform);
            _proxyRectTransform.anchoredPosition3D = rectTransform.anchoredPosition3D;
        }

        private void EnforceProxyParenting()
        {
            if (_proxyRectTransform != null)
            {
                // Runs setup again only when the proxy has left this button or is no longer its
                // last child.
                if (_proxyRectTransform.parent != transform || _proxyRectTransform.GetSiblingIndex() != (_proxyRectTransform.parent.childCount - 1))
                    SetupProxyRectTransform();
            }
        }

        private void UpdateProxyRectTransform()
        {
            if(_proxyRectTransform != null)
            {
                _proxyRectTransform.SetAsLastSibling();

                // A negative min and a positive max push each edge outward: Left = 10 makes the
                // proxy reach 10 units left of the button.
                var offsetMin = new Vector2(-PixelPadding.Left, -PixelPadding.Bottom);
                var offsetMax = new Vector2(PixelPadding.Right, PixelPadding.Top);
                _proxyRectTransform.offsetMin = offsetMin;
                _proxyRectTransform.offsetMax = offsetMax;
            }
        }

        /// <summary>
        /// Finds the pivot for the padded rect that lands on the same point as the button's pivot.
        /// Example: width 100 with Left 10 and Right 30 gives 140. The button then spans 10/140 ≈
        /// 0.071 to 1 − 30/140 ≈ 0.786, and pivot x 0.5 lerps to ≈ 0.429, which is 60 units into
        /// the proxy, the button's centre.
        /// </summary>
        private Vector2 AlignPivot(RectTransform targetRectTransform)
        {
            var originalSize = targetRectTransform.rect.size;

            var newSize = originalSize + new Vector2(_pixelPadding.Left + _pixelPadding.Right, _pixelPadding.Top + _pixelPadding.Bottom);
            var xProgressMin = _pixelPadding.Left / newSize.x;
            var xProgressMax = 1 - _pixelPadding.Right / newSize.x;
            var yProgressMax = 1 - _pixelPadding.Top / newSize.y;
            var yProgressMin = _pixelPadding.Bottom / newSize.y;

            var initialPivot = targetRectTransform.pivot;

            return new Vector2(Mathf.Lerp(xProgressMin, xProgressMax, initialPivot.x), Mathf.Lerp(yProgressMin, yProgressMax, initialPivot.y));
        }
    }
}
