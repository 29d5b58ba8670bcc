/*
 * Each frame, reads the first touch, or the left mouse button when there are no touches, and turns
 * it into a GdkTouch that is passed to GdkComponent.Instance.ProcessTouch. Frames with no usable
 * input yield null, and nothing is forwarded. GdkTouch is an immutable record of id,
 * top-left-origin coordinates and phase; its ToString writes id, x and y as JSON but leaves out
 * the phase.
 */
using CodeTitans.JSon;
using UnityEngine;
using UnityEngine.UI;

namespace Elrorex.Gdk
{
    public class GdkInputHandler : MonoBehaviour
    {
        public void Update()
        {
            ProcessInput();
        }

        private void ProcessInput()
        {
            var touch = GetTouch();

            if (touch != null)
            {
                GdkComponent.Instance.ProcessTouch(touch);
            }            
        }

        private GdkTouch GetTouch()
        {
            Vector2? position = null;
            TouchPhase? phase = null;
            var id = 0;

            // Get input from touch, falling back to the mouse.
            if (UnityEngine.Input.touchCount > 0)
            {
                // Only touch index 0 is read, so any further fingers are ignored.
                phase = UnityEngine.Input.GetTouch(0).phase;

                // Ended touches also set position, so a finger lift is reported like a mouse
                // release; Canceled touches leave position null.
                if (phase == TouchPhase.Began || phase == TouchPhase.Moved || phase == TouchPhase.Stationary
                    || phase == TouchPhase.Ended)
                {
                    position = UnityEngine.Input.GetTouch(0).position;
                    id = UnityEngine.Input.GetTouch(0).fingerId;
                }
            }
            else
            {
                // Mouse input keeps id at 0. A frame where the button is neither pressed, held nor
                // released leaves position null, so no touch is produced.
                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    phase = TouchPhase.Began;
                    position = UnityEngine.Input.mousePosition;
                }
                else if (UnityEngine.Input.GetMouseButton(0))
                {
                    phase = TouchPhase.Moved;
                    position = UnityEngine.Input.mousePosition;
                }
                else if (UnityEngine.Input.GetMouseButtonUp(0))
                {
                    phase = TouchPhase.Ended;
                    position = UnityEngine.Input.mousePosition;
                }
            }
            
            GdkTouch gdkTouch = null;

            if (position != null)
            {
                // Unity screen coordinates start at the bottom left, so Y is flipped to a top-down
                // value. For example, with a screen height of 1080, a y of 100 becomes 980.
                // phase.Value cannot throw here, because every branch that sets position also sets
                // phase.
                gdkTouch = new GdkTouch(id, position.Value.x, Screen.height - position.Value.y, phase.Value);
            }
            
            return gdkTouch;
        }
    }
    
    public class GdkTouch
    {
        public readonly int Id = 0;

        public readonly float X = 0f;
        
        public readonly float Y = 0f;

        public readonly TouchPhase Phase;

        public GdkTouch(int id, float x, float y, TouchPhase phase)
        {
            Id = id;
            X = x;
            Y = y;
            Phase = phase;
        }

        public override string ToString()
        {
            var jsonMessage = new JSonWriter();

            // Phase is not serialized, so the JSON form cannot tell a press from a release.
            using (jsonMessage.WriteObject())
            {
                jsonMessage.WriteMember("id", Id);
                jsonMessage.WriteMember("x", X);
                jsonMessage.WriteMember("y", Y);
            }

            return jsonMessage.ToString();
        }
    }
}
