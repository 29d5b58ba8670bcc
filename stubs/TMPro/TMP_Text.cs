// Stands in for TextMesh Pro's TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro: text components that keep their string and font material; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                m_text = value;
                SetVerticesDirty();
            }
        }

        public virtual Material fontMaterial { get; set; }

        public void SetText(string text)
        {
            this.text = text;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
