// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): the touches and keys the Player feeds for the next frame (UnityEngine.Core.Engine.FeedTouch/FeedKey); no mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Home = 278,
        Menu = 319
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public float deltaTime { get; set; }

        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        private static readonly List<Touch> _fedTouches = new List<Touch>();
        private static readonly List<KeyCode> _fedKeys = new List<KeyCode>();
        private static Touch[] _touches = new Touch[0];
        private static KeyCode[] _keysDown = new KeyCode[0];

        /// <summary>
        /// Stored but never read in this stub: every fed touch shows up in touchCount whatever the
        /// value, unlike Unity, which reports at most one touch while it is false.
        /// </summary>
        public static bool multiTouchEnabled { get; set; }

        public static DeviceOrientation deviceOrientation { get; internal set; }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        /// <summary>
        /// The mouse always reads as zero and unpressed in this stub, unlike Unity, which reports
        /// the real pointer.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        /// <summary>
        /// Always false in this stub for any name, unlike Unity, which throws an ArgumentException
        /// for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return System.Array.IndexOf(_keysDown, key) >= 0;
        }

        internal static void Feed(Touch touch)
        {
            lock (_fedTouches)
            {
                _fedTouches.Add(touch);
            }
        }

        internal static void Feed(KeyCode key)
        {
            lock (_fedTouches)
            {
                _fedKeys.Add(key);
            }
        }

        // What was fed since the last frame is the input of this one.
        internal static void NextFrame()
        {
            lock (_fedTouches)
            {
                _touches = _fedTouches.ToArray();
                _keysDown = _fedKeys.ToArray();
                _fedTouches.Clear();
                _fedKeys.Clear();
            }
        }
    }
}
