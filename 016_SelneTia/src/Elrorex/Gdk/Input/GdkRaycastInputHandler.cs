/*
 * Reshapes the base touch by casting a ray from this camera through the touch point. On a physics
 * hit, it replaces the position with the hit's texture coordinate scaled to a fixed 1920x1080
 * landscape or 1080x1920 portrait space. With no hit, the base touch passes through unchanged.
 */
using UnityEngine;

namespace Elrorex.Gdk.Input
{

[RequireComponent(typeof(GdkComponent))]
[RequireComponent(typeof(Camera))]
public class GdkRaycastInputHandler : AssemblyCSharp.GdkInputHandler
{
    private Camera _gdkCamera;
    private Camera GdkCamera
    {
        get {
            if (_gdkCamera == null) {
                _gdkCamera = GetComponent<Camera>();
            }

            return _gdkCamera;
        }
    }

    protected override Elrorex.Gdk.GdkTouch GetTouch()
    {
        Elrorex.Gdk.GdkTouch gdkTouch = base.GetTouch();
        if (gdkTouch != null) {
            // The base handler flipped y to count from the top, so it is flipped back to the
            // bottom-left origin that ScreenPointToRay expects.
            Vector3 touchPos = new Vector3(gdkTouch.X, Screen.height - gdkTouch.Y);
            Ray ray = GdkCamera.ScreenPointToRay(touchPos);

            RaycastHit rayHit;
            if (Physics.Raycast(ray, out rayHit)) {
                Vector2 gameTouchPos = GetTouchPositionInGameCoordinates(rayHit);
                gdkTouch = new Elrorex.Gdk.GdkTouch(gdkTouch.Id, gameTouchPos.x, gameTouchPos.y, gdkTouch.Phase);
            }
        }

        return gdkTouch;
    }

    private Vector2 GetTouchPositionInGameCoordinates(RaycastHit hit)
    {
        Vector2 uv = hit.textureCoord;
        // In landscape, uv (0.5, 0.25) becomes (960, 810), with y counted from the top. A square
        // screen uses the portrait sizes.
        if (Screen.width > Screen.height) {
            uv.x *= 1920f;
            uv.y = 1080f - (uv.y * 1080f);
        } else {
            uv.x *= 1080f;
            uv.y = 1920f - (uv.y * 1920f);
        }
        return uv;
    }
}

}
