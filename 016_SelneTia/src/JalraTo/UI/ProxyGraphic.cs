/*
 * A graphic that reports parent changes to listeners and keeps itself as its parent's last child,
 * checking again every frame in LateUpdate.
 */
using System;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    public class ProxyGraphic : EmptyGraphic
    {
        /// <summary>
        /// Multicast delegate: adding the same callback twice makes it fire twice and needs two
        /// removals.
        /// </summary>
        private Action _onTransformParentChanged;

        public void AddParentChangedListener(Action callback)
        {
            _onTransformParentChanged += callback;
        }
        public void RemoveParentChangedListener(Action callback)
        {
            _onTransformParentChanged -= callback;
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();

            if (_onTransformParentChanged != null)
                _onTransformParentChanged.Invoke();
        }

        private void LateUpdate()
        {
            if (transform.GetSiblingIndex() != (transform.parent.childCount - 1))
                transform.SetAsLastSibling();
        }
    }
}
