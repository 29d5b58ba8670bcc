// Stands in for UnityEngine.UI.ScrollRect: keeps its content, axes, inertia and normalized scroll position; nothing moves by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Inertia = true;

        [SerializeField]
        private float m_DecelerationRate = 0.135f;

        private Vector2 _normalizedPosition;
        private Vector2 _velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public float decelerationRate
        {
            get { return m_DecelerationRate; }
            set { m_DecelerationRate = value; }
        }

        /// <summary>
        /// Unlike Unity, which works this out from the content and viewport bounds and moves the
        /// content when it is set, this stub only stores and returns the value.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set { _normalizedPosition = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { _normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { _normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }

        public void StopMovement()
        {
            _velocity = Vector2.zero;
        }
    }
}
