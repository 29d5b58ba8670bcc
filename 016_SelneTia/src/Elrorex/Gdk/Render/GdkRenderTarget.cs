/*
 * Each frame, points this camera's output at the landscape or portrait render texture, chosen by
 * screen shape. After the camera has drawn, it calls the sibling GdkComponent's Render.
 */
using UnityEngine;

namespace Elrorex.Gdk.Render
{
[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(GdkComponent))]
public class GdkRenderTarget : MonoBehaviour
{
    private GdkComponent _gdkComponent;
    private GdkComponent Gdk
    {
        get {
            if (_gdkComponent == null) {
                _gdkComponent = GetComponent<GdkComponent>();
            }
            return _gdkComponent;
        }
    }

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

    public RenderTexture portraitTexture;
    public RenderTexture landscapeTexture;

    void OnPostRender()
    {
        Gdk.Render();
    }

    void Update()
    {
        // Equal width and height picks portrait. If the chosen texture field is unassigned, the
        // null target makes the camera draw to the screen.
        if (Screen.width > Screen.height) {
            GdkCamera.targetTexture = landscapeTexture;
        } else {
            GdkCamera.targetTexture = portraitTexture;
        }
    }
}
}
