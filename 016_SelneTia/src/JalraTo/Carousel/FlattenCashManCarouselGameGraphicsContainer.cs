/*
 * A carousel graphics container that draws through a single UI Image and forwards color and
 * material to it. When the Image is not assigned, it is looked up under the container's
 * RectTransform at GFXGroup/Mask_Images/Image; both transformation calls return without changing
 * anything.
 */
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.UI;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class FlattenCashManCarouselGameGraphicsContainer : BaseCashManCarouselGameGraphicsContainer,
        ICashManCarouselGameGraphicsContainer
    {
        public UnityEngine.UI.Image GFXImage;

        private const string GroupMaskPath = "GFXGroup/Mask_Images";
        private const string ImagePath = "GFXGroup/Mask_Images/Image";
        
        /// <summary>
        /// Links are resolved each time the component is enabled, so GFXImage is set before callers
        /// use it.
        /// </summary>
        private void OnEnable()
        {
            SetupLinks();
        }

        public void SetColor(Color color)
        {
            GFXImage.color = color;
        }

        public void SetMultiTierJackpotTransformation()
        {
            return;
        }

        public void SetDefaultTransformation()
        {
            return;
        }

        public void SetImageMaterial(Material material)
        {
            GFXImage.material = material;

            // When the image uses ETC1, an ImageETC1ShaderSwapper is added to it if one is not
            // already present.
            if (ETC1ShaderSwapper.IsUsingETC1(GFXImage))
                GFXImage.EnsureComponent<ImageETC1ShaderSwapper>();
        }

        public void SetupLinks()
        {
            // Searches only when no image is assigned, so an image set in the inspector takes
            // priority; the child must exist at ImagePath.
            if (GFXImage == null)
                GFXImage = RectTransform.Find(ImagePath).gameObject.GetComponent<UnityEngine.UI.Image>();
        }

        GameObject ICashManCarouselGameGraphicsContainer.gameObject
        {
            get { return gameObject; }
        }
    }
}
