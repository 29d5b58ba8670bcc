/*
 * Culls or shows every CanvasRenderer under this object in one step through the ICullable
 * interface. The renderer list is gathered lazily, including inactive children, and IsActive
 * writes the flag to every entry at once.
 */
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Mvp.Views;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public class CullGroup : BasicViewBehaviour, ICullable
    {
        [System.NonSerialized]
        private CanvasRenderer[] _canvasRenderers;

        [SerializeField]
        private bool _visible = true;

        private CanvasRenderer[] CanvasRenderers
        {
            get
            {
                // The list is cached; renderers added later are picked up only if it was empty.
                if (_canvasRenderers == null || _canvasRenderers.Length == 0)
                {
                    _canvasRenderers = GetComponentsInChildren<CanvasRenderer>(true);
                }
                return _canvasRenderers;
            }
        }

        public bool IsActive { get { return _visible; }
            set
            {
                _visible = value;
                UpdateCulling();
            }
        }

        private void Awake()
        {
            // Applies the serialized visibility when the object wakes.
            UpdateCulling();
        }

        private void UpdateCulling()
        {
            for (var i = 0; i < CanvasRenderers.Length; i++)
            {
                CanvasRenderers[i].cull = !_visible;
            }
        }
    }
}
