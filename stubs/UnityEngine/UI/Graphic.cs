// Stands in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element keeping its colour, material and raycast flag; no mesh is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_RaycastTarget = true;

        protected Material m_Material;

        private CanvasRenderer _canvasRenderer;

        private bool _verticesDirty;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        private static Material _defaultGraphicMaterial;

        /// <summary>
        /// As in Unity, a graphic with no material of its own has the UI's default one.
        /// </summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public static Material defaultGraphicMaterial
        {
            get { return _defaultGraphicMaterial ?? (_defaultGraphicMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Texture mainTexture
        {
            get { return material != null ? material.mainTexture : null; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (_canvasRenderer == null)
                {
                    _canvasRenderer = GetComponent<CanvasRenderer>();
                    if (_canvasRenderer == null)
                    {
                        _canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return _canvasRenderer;
            }
        }

        public virtual void SetVerticesDirty()
        {
            _verticesDirty = true;
        }

        /// <summary>
        /// Nothing is drawn, so the graphic gives no vertices of its own.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        public Rect GetPixelAdjustedRect()
        {
            return rectTransform != null ? rectTransform.rect : new Rect();
        }

        /// <summary>
        /// No fade runs: the target colour is applied to the renderer at once.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var current = canvasRenderer.GetColor();
            canvasRenderer.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, current.a));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
