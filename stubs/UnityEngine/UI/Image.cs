// Stands in for UnityEngine.UI.Image: keeps its sprite, fill settings and colour; a missing sprite is simply none.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum OriginHorizontal
        {
            Left,
            Right
        }

        public enum OriginVertical
        {
            Bottom,
            Top
        }

        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        public Type type { get; set; }

        public FillMethod fillMethod { get; set; }

        public int fillOrigin { get; set; }

        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private bool m_PreserveAspect;

        [SerializeField]
        private float m_FillAmount = 1f;

        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set
            {
                m_OverrideSprite = value;
                SetVerticesDirty();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture
        {
            get
            {
                if (overrideSprite != null)
                {
                    return overrideSprite.texture;
                }
                // With no sprite this gives the material's texture or null, where Unity falls back
                // to a plain white texture.
                return material != null ? material.mainTexture : null;
            }
        }
    }
}
