/*
 * Turns touch or mouse input into drag events for carousel-style scrolling. Awake selects touch
 * handling on Android and iOS players and mouse handling elsewhere, and it captures the screen
 * size, which standalone Windows and macOS players re-read once on the first Update. Every frame,
 * positions are divided by that screen size, and fingers or held buttons are tracked from press to
 * release. For touch, presses outside a vertical band of the screen are ignored. Each press, move
 * and release raises the matching UnityEvent (start drag, scroll with the normalized delta, end
 * drag) and calls the abstract TouchDown, TouchMove and TouchUp methods that subclasses implement.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace SelneTia.JalraTo.Carousel.Generic
{
    /// <summary>
    /// Touch or mouse dragging component
    /// </summary>
    public abstract class TouchComponent : MonoBehaviour
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<Vector2>
        {
        }

        /// <summary>
        /// Fraction of the screen height excluded at the top and at the bottom; e.g. 0.1 accepts
        /// normalized y from 0.1 to 0.9 inclusive.
        /// </summary>
        public float ScrollBoundsPercentage;
        /// <summary>
        /// Input Manager button names; a button's index in this array is the finger index passed to
        /// the touch callbacks.
        /// </summary>
        public string[] MouseButtons = new string[] { "Fire1", "Fire2", "Fire3" };
        public bool Multitouch;

        private bool _normalizedToScreen = true;
        public enum ControlType{Touch, Mouse};
        private ControlType _controlType = ControlType.Mouse;
        /// <summary>
        /// Per-button held state and press time, indexed by position in MouseButtons.
        /// </summary>
        private bool[] _mouseDown = new bool[3];
        private float[] _mouseStartTime = new float[3];
        private Vector2 _screenSize;
        private Vector2 _lastMousePosition = Vector2.zero;
        /// <summary>
        /// Last normalized position per tracked finger id; a finger is tracked only from an
        /// accepted Began until it ends, is canceled or disappears.
        /// </summary>
        private Dictionary<int, Vector2> _fingerTouchLastPosition = new Dictionary<int, Vector2>();
        private bool _updateScreenSize;

        [SerializeField]
        private ScrollEvent _onSCroll = new ScrollEvent();

        [SerializeField]
        private UnityEvent _onStartDrag = new UnityEvent();

        [SerializeField]
        private UnityEvent _onEndDrag = new UnityEvent();
        public ScrollEvent OnScroll { get { return _onSCroll; } set { _onSCroll = value; } }
        public UnityEvent OnStartDrag { get { return _onStartDrag; } set { _onStartDrag = value; } }
        public UnityEvent OnEndDrag { get { return _onEndDrag; } set { _onEndDrag = value; } }

        void Awake()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    _controlType = ControlType.Touch;
                    break;
            }

            _screenSize = new Vector2(Screen.width, Screen.height);

            switch (Application.platform)
            {
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    // Standalone players re-read the screen size once, on the first Update; other
                    // platforms keep the value read above.
                    _updateScreenSize = true;
                    break;
            }
        }

        Vector2 NormalizeData(Vector2 v)
        {
            if (_normalizedToScreen)
            {
                // Maps pixel positions to 0..1 per axis, e.g. (960, 540) on a 1920x1080 screen
                // gives (0.5, 0.5).
                v = new Vector2(v.x / _screenSize.x, v.y / _screenSize.y);
            }
            return v;
        }


        bool IsNormalizedInputOutOfBounds(Vector2 position)
        {
            if (IsInputOutOfBounds(position.y))
            {
              return true;
            }
            return false;
        }

        bool IsInputOutOfBounds(float yPos)
        {
            // Only y is tested; x is never bounded.
            return yPos < ScrollBoundsPercentage || yPos >(1 - ScrollBoundsPercentage);
        }

        abstract protected void TouchDown(int fingerIndex, Vector2 fingerPos, int type);

        abstract protected void TouchUp(int fingerIndex, Vector2 fingerPos, float time);

        abstract protected void TouchMove(int fingerIndex, Vector2 fingerPos, Vector2 delta);

        public void Update()
        {
            if (_updateScreenSize)
            {
                // Clearing the flag first makes the refresh happen only once.
                _updateScreenSize = false;
                _screenSize = new Vector2(Screen.width, Screen.height);
                
            }

            if (_controlType == ControlType.Touch)
            {
                UpdateTouchControl();
            }         
            else//pc control
            {
                UpdateMouseControl();
            }
        }

        private void CleanData(Touch[] touchs)
        {
            List<int> toRemove = new List<int>();
            // Copies the keys so that the dictionary is not modified while its keys are
            // enumerated; removals happen after the scan.
            List<int> updatedTouchesDataIds = new List<int>(_fingerTouchLastPosition.Keys);

            for (int i = 0; i < updatedTouchesDataIds.Count; i++ )
            {
                int updatedTouchesDataId = updatedTouchesDataIds[i];
                var count = 0;
                for (int j = 0; j < touchs.Length; j++)
                {
                    if (touchs[j].fingerId == updatedTouchesDataId)
                    {
                        count++;
                    }
                }

                // Fingers that Input no longer reports, such as touches whose end was never seen,
                // are dropped so they cannot block new touches when Multitouch is off.
                if (count == 0)
                {
                    toRemove.Add(updatedTouchesDataId);
                }
            }

            for (int i = 0; i < toRemove.Count; i++)
            {
                _fingerTouchLastPosition.Remove(toRemove[i]);
            }
        }

        private void UpdateTouchControl()
        {
            var touchsLength = Input.touchCount;
            // Per-frame snapshot of the touches, used both for cleanup and for processing.
            Touch[] touchs = new Touch[touchsLength] ;
            for (int i = 0; i < touchsLength; i++)
            {
                touchs[i] = Input.GetTouch(i);
            }

            CleanData(touchs);

            for (int i = 0; i < touchsLength; i++)
            {
                Touch touch = touchs[i];

                Vector2 touchPos = NormalizeData(touch.position);

                if (touch.phase == TouchPhase.Began)
                {
                    // With Multitouch off, only one finger is tracked at a time; a finger pressed
                    // while another is down is never tracked, even after the first lifts.
                    if (!Multitouch && _fingerTouchLastPosition.Count > 0)
                    {
                        continue;
                    }

                    if (_fingerTouchLastPosition.ContainsKey(touch.fingerId))
                    {
                        continue;
                    }

                    if (IsNormalizedInputOutOfBounds(touchPos))
                    {
                        // This returns rather than continues, so an out-of-band press ends
                        // processing for all remaining touches in this frame.
                        return;
                    }

                    _fingerTouchLastPosition.Add(touch.fingerId, touchPos);

                    _onStartDrag.Invoke();
                    // The third argument is the touch count minus one, e.g. 1 when two fingers are
                    // on screen.
                    TouchDown(touch.fingerId, touchPos, touchsLength - 1);
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // Untracked fingers, such as ignored presses, raise no end event.
                    if (_fingerTouchLastPosition.ContainsKey(touch.fingerId))
                    {
                        _fingerTouchLastPosition.Remove(touch.fingerId);

                        _onEndDrag.Invoke();
                        // For touches, the time argument is the touch's deltaTime, not the total
                        // press duration used by the mouse path.
                        TouchUp(touch.fingerId, touchPos, touch.deltaTime);
                     }
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    Vector2 delta = Vector2.zero;
                    // Stationary touches match no branch and raise nothing.
                    var oldPositionFound = _fingerTouchLastPosition.TryGetValue(touch.fingerId, out delta);
                    
                    if (oldPositionFound)
                    {
                        var newPosition = NormalizeData(touch.position);
                        // The delta is taken from the last stored normalized position, which is
                        // then overwritten, so each move reports only the change since the
                        // previous frame; moves are reported even after the finger leaves the
                        // band.
                        var distance = newPosition - delta;

                        var touchDistanceMag = distance.magnitude;

                        if (touchDistanceMag > 0)
                        {
                            _onSCroll.Invoke(distance);

                            TouchMove(touch.fingerId, touchPos, distance);
                        }

                        _fingerTouchLastPosition[touch.fingerId] = newPosition;
                    }
                }
            }
        }

        private void UpdateMouseControl()
        {
            var inputPosition = NormalizeData(Input.mousePosition);

            bool isDraggingMouse = false;

            // _lastMousePosition starts at zero, but no button is held on the first frame, so that
            // initial jump scrolls nothing.
            Vector2 totalMovementOffset = inputPosition - _lastMousePosition;
            var totalOffsetMag = totalMovementOffset.magnitude;

            if (totalOffsetMag > 0)
            {
                isDraggingMouse = true;
            }

            for (int i = 0, cnt = MouseButtons.Length; i < cnt; ++i)
            {
                // Each held button raises its own scroll with the same offset, so two held buttons
                // scroll twice per frame; unlike touch, the band is checked on every move rather
                // than on press.
                if (isDraggingMouse && _mouseDown[i] && !IsNormalizedInputOutOfBounds(inputPosition))
                {
                    _onSCroll.Invoke(totalMovementOffset);

                    TouchMove(i, inputPosition, totalMovementOffset);
                }

                // The move check runs before the press check, so a button pressed this frame
                // scrolls only from the next frame on.
                if (Input.GetButtonDown(MouseButtons[i]))
                {
                    _onStartDrag.Invoke();

                    TouchDown(i, inputPosition, i);

                    _mouseStartTime[i] = Time.time;
                    _mouseDown[i] = true;
                }
                else if (Input.GetButtonUp(MouseButtons[i]))
                {
                    _onEndDrag.Invoke();

                    // A mouse release passes the held duration in seconds since the press.
                    TouchUp(i, inputPosition, Time.time - _mouseStartTime[i]);
                    _mouseDown[i] = false;
                }
            }

            // Stored every frame, whether or not a button is held.
            _lastMousePosition = inputPosition;
        }
    }
}
