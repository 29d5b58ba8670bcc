/*
 * Calls the sibling GdkComponent's Render after this object's camera has finished drawing. The
 * component is fetched once and cached.
 */
using UnityEngine;

namespace AssemblyCSharp
{
using Elrorex.Gdk;

[RequireComponent(typeof(GdkComponent))]
public class GdkNativeRenderer : MonoBehaviour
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

    void OnPostRender()
    {
        Gdk.Render();
    }
}

}
