// Stands in for TextMesh Pro's TMPro.TMP_InputField: keeps the typed text and line mode, and tells onDeselect's listeners the text when it loses focus.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IDeselectHandler
    {
        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;

        [SerializeField]
        private SelectionEvent m_OnDeselect = new SelectionEvent();

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set { m_LineType = value; }
        }

        public SelectionEvent onDeselect
        {
            get { return m_OnDeselect; }
            set { m_OnDeselect = value; }
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            // Only raises onDeselect with the current text. TextMesh Pro's OnDeselect also ends
            // editing and runs Selectable's own deselect handling, so no editing or selection
            // state changes here.
            m_OnDeselect.Invoke(m_Text);
        }
    }
}
