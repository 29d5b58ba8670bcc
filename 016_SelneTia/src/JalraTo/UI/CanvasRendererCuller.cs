/*
 * Wraps a CanvasRenderer's cull flag behind the ICullable interface, with an IsActive switch that
 * can freeze it. The renderer is looked up lazily, and writes to Culled are ignored while
 * inactive.
 */
using SelneTia.JalraTo.Carousel.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    [DisallowMultipleComponent]
    public class CanvasRendererCuller : MonoBehaviour, ICullable
    {
        private CanvasRenderer _renderer;
        // Because of a spelling change, serialization on players computers would be lost. We use the renamed field for backwards compatibility.
        [FormerlySerializedAs("_Culled")]
        [SerializeField] private bool _culled;
        [SerializeField] private bool _isActive = true;
        public bool IsActive { get { return _isActive; } set { _isActive = value; } }

        private CanvasRenderer Renderer
        {
            get
            {
                if (_renderer == null)
                {
                    _renderer = GetComponent<CanvasRenderer>();
                }
                return _renderer;
            }
        }

        public bool Culled
        {
            // The getter reports the renderer's real flag, which can differ from the last value
            // written to _culled.
            get { return Renderer.cull; }
            set
            {
                if (IsActive)
                {
                    _culled = value;
                    // An object inactive in the hierarchy is always culled, whatever value was
                    // asked for.
                    Renderer.cull = _culled || !gameObject.activeInHierarchy;
                }
            }
        }
    }
}
