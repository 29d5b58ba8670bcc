// Stands in for UnityEngine.UI.RawImage: keeps the texture and UV rectangle it would show.
namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps the texture it would show; setting it marks the vertices dirty, and mainTexture
    /// prefers it over the material's.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                m_Texture = value;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null)
                {
                    return m_Texture;
                }
                // With neither texture set, this stub gives null, unlike Unity, which gives its
                // white texture.
                return material != null ? material.mainTexture : null;
            }
        }
    }
}
