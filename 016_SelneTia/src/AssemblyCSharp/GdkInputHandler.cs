/*
 * Turns the first screen touch, or the left mouse button when there is no touch, into a GdkTouch
 * each frame and hands it to the GdkComponent on the same object. Update calls ProcessInput, which
 * calls the virtual GetTouch, so a subclass can reshape the touch before it is sent. The component
 * is looked up once and cached.
 */
using UnityEngine;

namespace AssemblyCSharp
{
using Elrorex.Gdk;
using Elrorex.Gdk.Input;
using GdkTouch = Elrorex.Gdk.GdkTouch;

public class GdkInputHandler : MonoBehaviour
{
    private GdkComponent _gdk;
    protected GdkComponent Gdk
    {
        get
        {
            if (_gdk == null) {
                _gdk = GetComponent<GdkComponent>();
            }

            return _gdk;
        }
    }

    public void Update()
    {
        ProcessInput();
    }

    protected virtual void ProcessInput()
    {
        GdkTouch gdkTouch = GetTouch();
        if (gdkTouch != null) {
            Gdk.ProcessTouch(gdkTouch);
        }
    }

    protected virtual GdkTouch GetTouch()
    {
        Vector2? touchPosition = null;
        TouchPhase? touchPhase = null;
        // Mouse input never sets this, so mouse touches always carry id 0.
        int fingerId = 0;

        if (UnityEngine.Input.touchCount > 0) {
            touchPhase = UnityEngine.Input.GetTouch(0).phase;
            // Stationary and Canceled phases leave the position null, so no touch is sent for
            // them.
            if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began ||
                UnityEngine.Input.GetTouch(0).phase == TouchPhase.Moved ||
                UnityEngine.Input.GetTouch(0).phase == TouchPhase.Ended) {
                touchPosition = UnityEngine.Input.GetTouch(0).position;
                fingerId = UnityEngine.Input.GetTouch(0).fingerId;
            }
        } else if (UnityEngine.Input.GetMouseButtonDown(0)) {
            touchPhase = TouchPhase.Began;
            touchPosition = UnityEngine.Input.mousePosition;
        } else if (UnityEngine.Input.GetMouseButton(0)) {
            touchPhase = TouchPhase.Moved;
            touchPosition = UnityEngine.Input.mousePosition;
        } else if (UnityEngine.Input.GetMouseButtonUp(0)) {
            touchPhase = TouchPhase.Ended;
            touchPosition = UnityEngine.Input.mousePosition;
        }

        GdkTouch gdkTouch = null;
        if (touchPosition.HasValue) {
            // Y is flipped to measure from the top edge; for example, with a height of 1080 and y
            // of 100 this gives 980.
            gdkTouch = new GdkTouch(fingerId, touchPosition.Value.x, Screen.height - touchPosition.Value.y, touchPhase.Value);
        }

        return gdkTouch;
    }
}

}
