// Stands in for UnityEngine.UI.Text: keeps the string it would show.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                SetVerticesDirty();
            }
        }
    }
}
