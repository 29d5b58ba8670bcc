// Stand-in for UnityEngine.Rect (Unity engine): a 2D rectangle of position and size.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public Rect(Vector2 position, Vector2 size)
            : this(position.x, position.y, size.x, size.y)
        {
        }

        public float x
        {
            get { return _x; }
            set { _x = value; }
        }

        public float y
        {
            get { return _y; }
            set { _y = value; }
        }

        public float width
        {
            get { return _width; }
            set { _width = value; }
        }

        public float height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// xMin, yMin, position, size and center are read-only in this stub, whereas Unity lets
        /// them be set (setting xMin moves the left edge and keeps xMax).
        /// </summary>
        public float xMin
        {
            get { return _x; }
        }

        public float yMin
        {
            get { return _y; }
        }

        public float xMax
        {
            get { return _x + _width; }
        }

        public float yMax
        {
            get { return _y + _height; }
        }

        public Vector2 position
        {
            get { return new Vector2(_x, _y); }
        }

        public Vector2 size
        {
            get { return new Vector2(_width, _height); }
        }

        public Vector2 center
        {
            get { return new Vector2(_x + _width / 2f, _y + _height / 2f); }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
