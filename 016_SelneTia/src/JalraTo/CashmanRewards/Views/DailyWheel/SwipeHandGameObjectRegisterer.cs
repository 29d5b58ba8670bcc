/*
 * Mirrors a render texture from the swipe-hand object into a RawImage. Assigning
 * SwipeHandGameObject subscribes to the TargetTexture of the RenderTextureInstance found in its
 * children. Each texture received then replaces the image's texture until OnDestroy unsubscribes.
 */
using SelneTia.JalraTo.Render;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.DailyWheel
{

    public class SwipeHandGameObjectRegisterer : MonoBehaviour
    {
        [SerializeField] private RawImage _renderTextureImage;

        public GameObject SwipeHandGameObject
        {
            set
            {
                _renderTextureInstance = value.GetComponentInChildren<RenderTextureInstance>();
                _renderTextureInstance.TargetTexture.AddListener(OnRenderTexture);
            }
        }

        private RenderTextureInstance _renderTextureInstance;

        private void OnRenderTexture(Texture texture)
        {
            _renderTextureImage.texture = texture;
        }

        private void OnDestroy()
        {
            // This is null when the setter was never used, and then there is nothing to
            // unsubscribe.
            if (_renderTextureInstance != null)
            {
                _renderTextureInstance.TargetTexture.RemoveListener(OnRenderTexture);
            }
        }
    }
}
