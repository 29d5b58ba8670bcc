/*
 * Each frame, picks the landscape or portrait material for this object's renderer by comparing
 * screen width and height. When IsFullScreen is set, it also scales the object to the screen's
 * pixel size.
 */
using UnityEngine;
using Elrorex.Gdk;

namespace Elrorex.Gdk.Render
{
[RequireComponent(typeof(Renderer))]
public class GdkRenderSource : MonoBehaviour
{
    public Material landscapeMaterial;
    public Material portraitMaterial;
    private Renderer _gdkRenderer;
    private Renderer GdkRenderer
    {
        get {
            if (_gdkRenderer == null) {
                _gdkRenderer = GetComponent<Renderer>();
            }
            return _gdkRenderer;
        }
    }

    public bool IsFullScreen = true;

    void Update()
    {
        // A square screen counts as portrait.
        if (Screen.width > Screen.height)
        {
            GdkRenderer.material = landscapeMaterial;
        }
        else
        {
            GdkRenderer.material = portraitMaterial;
        }

        if (IsFullScreen)
        {
            // For example, a 1920x1080 screen gives a scale of (1920, 1080, 1).
            transform.localScale = new Vector3(Screen.width, Screen.height, 1f);
        }
    }
}
}
