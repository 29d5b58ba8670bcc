// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with anchors, pivot and size; the rect is worked out from the parent's rect as Unity does, other values are plain.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _anchoredPosition = Vector2.zero;

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        /// <summary>
        /// Stored apart from localPosition here, so setting it leaves the transform's position
        /// unchanged; in Unity the two are linked and moving one moves the other.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return _anchoredPosition; }
            set { _anchoredPosition = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(_anchoredPosition.x, _anchoredPosition.y, localPosition.z); }
            set
            {
                _anchoredPosition = new Vector2(value.x, value.y);
                Vector3 position = localPosition;
                position.z = value.z;
                localPosition = position;
            }
        }

        public Vector2 offsetMin
        {
            get { return _anchoredPosition - _sizeDelta * _pivot; }
            set
            {
                Vector2 offset = value - offsetMin;
                _sizeDelta -= offset;
                _anchoredPosition += offset * (Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return _anchoredPosition + _sizeDelta * (Vector2.one - _pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                _sizeDelta += offset;
                _anchoredPosition += offset * _pivot;
            }
        }

        // The size is the parent's size between the anchors plus sizeDelta; a rect with no
        // RectTransform parent is sizeDelta.
        public Rect rect
        {
            get
            {
                RectTransform parentRect = _parent as RectTransform;
                Vector2 parentSize = parentRect == null ? Vector2.zero : parentRect.rect.size;
                Vector2 size = parentSize * (_anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-_pivot * size, size);
            }
        }

        // Bottom left, top left, top right, bottom right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
