/*
 * Caches GdkComponent.Instance at Start and asks it to render after each render of the camera that
 * this component is attached to.
 */
using Elrorex.Gdk;
using UnityEngine;

namespace Elrorex.Gdk
{
    public class GdkNativeRenderer : MonoBehaviour
    {
        private IGdkComponent _gdk;

        private void Start()
        {
            _gdk = GdkComponent.Instance;
        }

        void OnPostRender()
        {
            // The instance is fetched only once, so if it is null at Start, rendering never
            // happens.
            if (_gdk != null)
            {
                _gdk.Render();
            }
        }
    }
}
