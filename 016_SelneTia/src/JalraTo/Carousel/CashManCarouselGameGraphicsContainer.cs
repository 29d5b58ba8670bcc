/*
 * Tile artwork component that links the character and logo ClippedImages, plus an optional button
 * background Graphic, by child path. It keeps two saved layout records per graphic: an original
 * one and a multi-tier jackpot one. Because it runs in edit mode, OnEnable also fills the links in
 * the editor. Reading a record property creates the record and initializes it from its graphic's
 * RectTransform if needed. SetDefaultTransformation and SetMultiTierJackpotTransformation then
 * pass the current RectTransforms to the matching records' SetInformation.
 */
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Data;
using SelneTia.JalraTo.Render;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Carousel
{
    [ExecuteInEditMode]
    public class CashManCarouselGameGraphicsContainer : BaseCashManCarouselGameGraphicsContainer,
        ICashManCarouselGameGraphicsContainer
    {
        private const string GroupMaskPath = "GFXGroup/Mask_Images";
        private const string ImageCharacterPath = "GFXGroup/Mask_Images/Image_Character";
        private const string ImageLogoPath = "GFXGroup/Mask_Images/Image_Logo";
        private const string ImageBackgroundPath = "GFXGroup/Mask_Images/Image_Background";
        
        public ClippedImage ClipImageCharacter;
        public ClippedImage ClipImageLogo;
        public Graphic ButtonGraphic;
        /// <summary>
        /// Serialized but hidden from the inspector, so the records are saved with the object yet
        /// reached only through the properties and setter methods below.
        /// </summary>
        [SerializeField, HideInInspector]
        private RectTransformData _originalCharacterTransformation;
        
        [SerializeField, HideInInspector]
        private RectTransformData _multiTierJackpotCharacterTransformation;
        
        [SerializeField, HideInInspector]
        private RectTransformData _originalLogoTransformation;
        
        [SerializeField, HideInInspector]
        private RectTransformData _multiTierJackpotLogoTransformation;
        
        [SerializeField, HideInInspector]
        private RectTransformData _originalButtonTransformation;
        
        [SerializeField, HideInInspector]
        private RectTransformData _multiTierJackpotButtonTransformation;

        /// <summary>
        /// Both character records initialize from the same ClipImageCharacter transform on first
        /// read. A null ClipImageCharacter makes this getter throw NullReferenceException.
        /// </summary>
        public RectTransformData OriginalCharacterTransformation
        {
            get { return GetRectTransformData(ref _originalCharacterTransformation, ClipImageCharacter.rectTransform); }
        }

        public RectTransformData MultiTierJackpotCharacterTransformation
        {
            get { return GetRectTransformData(ref _multiTierJackpotCharacterTransformation, ClipImageCharacter.rectTransform); }
        }

        public RectTransformData OriginalLogoTransformation
        {
            get { return GetRectTransformData(ref _originalLogoTransformation, ClipImageLogo.rectTransform); }
        }

        public RectTransformData MultiTierJackpotLogoTransformation
        {
            get { return GetRectTransformData(ref _multiTierJackpotLogoTransformation, ClipImageLogo.rectTransform); }
        }

        /// <summary>
        /// The button getters read ButtonGraphic.rectTransform without a null check, so they need
        /// the background graphic to be linked.
        /// </summary>
        public RectTransformData OriginalButtonTransformation
        {
            get { return GetRectTransformData(ref _originalButtonTransformation, ButtonGraphic.rectTransform); }
        }

        public RectTransformData MultiTierJackpotButtonTransformation
        {
            get { return GetRectTransformData(ref _multiTierJackpotButtonTransformation, ButtonGraphic.rectTransform); }
        }
        
        private void OnEnable()
        {
            SetupLinks();
        }
        
        /// <summary>
        /// Only the character and logo are tinted; the button graphic keeps its colour.
        /// </summary>
        public void SetColor(Color color)
        {
            ClipImageCharacter.color = color;
            ClipImageLogo.color = color;
        }

        /// <summary>
        /// Reading each property first creates and initializes its record if needed, so on first
        /// use the record captures the current layout before SetInformation runs. The button is
        /// skipped when no background graphic was found.
        /// </summary>
        public void SetMultiTierJackpotTransformation()
        {
            MultiTierJackpotCharacterTransformation.SetInformation(ClipImageCharacter.rectTransform);
            MultiTierJackpotLogoTransformation.SetInformation(ClipImageLogo.rectTransform);
            if (ButtonGraphic != null)
            {
                MultiTierJackpotButtonTransformation.SetInformation(ButtonGraphic.rectTransform);
            }
        }

        public void SetDefaultTransformation()
        {
            OriginalCharacterTransformation.SetInformation(ClipImageCharacter.rectTransform);
            OriginalLogoTransformation.SetInformation(ClipImageLogo.rectTransform);
            if (ButtonGraphic != null)
            {
                OriginalButtonTransformation.SetInformation(ButtonGraphic.rectTransform);
            }
        }

        /// <summary>
        /// The ETC1 test looks only at the character image, and its result decides whether both
        /// images get an ImageETC1ShaderSwapper.
        /// </summary>
        public void SetImageMaterial(Material material)
        {
            ClipImageCharacter.material = material;
            ClipImageLogo.material = material;

            if (ETC1ShaderSwapper.IsUsingETC1(ClipImageCharacter))
            {
                ClipImageCharacter.EnsureComponent<ImageETC1ShaderSwapper>();
                ClipImageLogo.EnsureComponent<ImageETC1ShaderSwapper>();
            }
        }

        /// <summary>
        /// Only null fields are filled, so references assigned in the inspector are kept. The
        /// character and logo children must exist at their paths, because the result of Find is
        /// used directly. The background child is optional.
        /// </summary>
        public void SetupLinks()
        {
            if (ClipImageCharacter == null)
            {
                ClipImageCharacter = RectTransform.Find(ImageCharacterPath).gameObject.GetComponent<ClippedImage>();
            }
            if (ClipImageLogo == null)
            {
                ClipImageLogo = RectTransform.Find(ImageLogoPath).gameObject.GetComponent<ClippedImage>();
            }
            if (ButtonGraphic == null)
            {
                var transform = RectTransform.Find(ImageBackgroundPath);

                if (transform != null)
                {
                    ButtonGraphic = transform.GetComponent<Graphic>();
                }
            }
        }

        /// <summary>
        /// Explicit interface member that exposes this component's GameObject.
        /// </summary>
        GameObject ICashManCarouselGameGraphicsContainer.gameObject { get { return gameObject; } }
    }
}
