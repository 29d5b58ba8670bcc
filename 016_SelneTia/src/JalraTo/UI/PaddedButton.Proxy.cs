using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public partial class PaddedButton
    {
        /// <summary>
        /// Adds the padded hit area: a child ProxyGraphic stretched over the button plus its
        /// padding, whose raycasts reach the button as its parent.
        /// </summary>
        private void CreateEventTriggerProxy()
        {
            if (_proxyRectTransform != null)
                return;

            var proxyObject = new GameObject("EventTriggerProxy", typeof(RectTransform));
            _proxyRectTransform = proxyObject.GetComponent<RectTransform>();
            proxyObject.AddComponent<ProxyGraphic>().AddParentChangedListener(EnforceProxyParenting);

            SetupProxyRectTransform();
            UpdateProxyRectTransform();
        }
    }
}
