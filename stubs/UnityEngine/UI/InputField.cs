// Stands in for UnityEngine.UI.InputField: keeps the typed text and its line mode.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;

        public string text
        {
            get { return m_Text; }
            // Setting text fires no change event here, unlike Unity.
            set { m_Text = value ?? string.Empty; }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set { m_LineType = value; }
        }
    }
}
