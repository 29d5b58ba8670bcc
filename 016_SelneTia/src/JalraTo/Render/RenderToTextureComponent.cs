/*
 * Draws a content object into a texture using a camera found among its children. Assigning
 * RenderedObject parents the object under the serialized container and passes this object's layer
 * to SetLayerRecursively. The camera is looked up in Awake and renders once in Start. After that,
 * SetTextureTarget chooses where it draws, and EnableRendering and DisableRendering switch it on
 * and off.
 */
using SelneTia.JalraTo.Core.Extensions;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    public class RenderToTextureComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _contentsContainer;
        private GameObject _renderedObject;
        private Camera _renderCamera;

        public GameObject RenderedObject {
            get
            {
                return _renderedObject;
            }
            set
            {
                SetRenderObject(value);
            }
        }

        void Awake()
        {
            _renderCamera = GetComponentInChildren<Camera>();
        }

        void Start()
        {
            _renderCamera.Render();
        }

        private void SetRenderObject(GameObject newRenderObject)
        {
            _renderedObject = newRenderObject;
            _renderedObject.SetLayerRecursively(gameObject.layer);

            // With worldPositionStays false, the object keeps its local position, rotation and
            // scale, now relative to the container.
            _renderedObject.transform.SetParent(_contentsContainer.transform, false);
        }

        public void SetTextureTarget(RenderTexture renderTexture)
        {
            _renderCamera.targetTexture = renderTexture;
        }

        public void EnableRendering()
        {
            _renderCamera.enabled = true;
        }

        public void DisableRendering()
        {
            _renderCamera.enabled = false;
        }
    }
}
