/*
 * Turns mouse buttons into drag callbacks. Each frame it normalizes the cursor, reports movement
 * for every held button whose position passes IsAValidInput, and reports presses and releases,
 * with each release carrying how long the button was held. The callbacks are invoked without null
 * checks, so they must be assigned before the first Update.
 */
using UnityEngine;
using ControlType = SelneTia.JalraTo.Carousel.Generic.TouchComponent.ControlType;

namespace SelneTia.JalraTo.Carousel.Generic
{
    public class CashmanMouseController : CashmanBaseInputController
    {
        public string[] MouseButtons = {"Fire1", "Fire2", "Fire3"};

        /// <summary>
        /// Per-button state, indexed the same way as MouseButtons and sized for its three default
        /// entries.
        /// </summary>
        private bool[] _mouseDown = new bool[3];
        private float[] _mouseStartTime = new float[3];
        private Vector2 _lastMousePosition = Vector2.zero;
        
        public override void Update()
        {
            base.Update();

            Vector2 mousePosition = NormalizeData(Input.mousePosition);

            Vector2 mousePositionDelta = mousePosition - _lastMousePosition;

            float mag = mousePositionDelta.magnitude;
            bool detectMouseMovement = false;
            if (mag > 0)
            {
                detectMouseMovement = true;
            }

            for (int i = 0; i < MouseButtons.Length; i++)
            {
                // Movement is reported before this frame's press or release is handled and uses
                // the delta since the last frame, so a button pressed in this frame gets moves
                // only from the next frame onward.
                if (detectMouseMovement && _mouseDown[i] && IsAValidInput(mousePosition))
                    OnMove(i, mousePosition, mousePositionDelta);

                if (Input.GetButtonDown(MouseButtons[i]))
                {
                    OnStartDrag();
                    // The button index is passed both as the pointer id and as the third argument.
                    OnDown(i, mousePosition, i);
                    _mouseStartTime[i] = Time.time;
                    _mouseDown[i] = true;
                }
                else if (Input.GetButtonUp(MouseButtons[i]))
                {
                    OnEndDrag();
                    // Example: a button pressed at Time.time 2.0 and released at 2.35 reports 0.35
                    // seconds.
                    OnUp(i, mousePosition, Time.time - _mouseStartTime[i]);
                    _mouseDown[i] = false;
                }
            }
            _lastMousePosition = mousePosition;
        }

        public override ControlType InputType
        { 
            get { return ControlType.Mouse; }
        }
        /// <summary>
        /// Releases every button without calling OnUp, and raises OnEndDrag once, only if at least
        /// one button was held.
        /// </summary>
        public override void Reset()
        {
            bool dirty = false;
            for (int i = 0; i < _mouseDown.Length; i++)
            {
                dirty |= _mouseDown[i];
                _mouseDown[i] = false;
            }
            if (dirty)
                OnEndDrag();
        }

    }
}
