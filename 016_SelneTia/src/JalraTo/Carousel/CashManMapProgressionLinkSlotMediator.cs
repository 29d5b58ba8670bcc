/*
 * Exposes the map progression slot's top bar text fields and switches which jackpot container is
 * shown. Each UI element is fetched from the mediator's GameObject by a hashed name through its
 * own CachedComponent. SetDisplayType hides both containers before showing the one the display
 * type selects.
 */
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Core.Audio;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManMapProgressionLinkSlotMediator : SnappedLinkSlotMediator
    {
        private const string TopBarValueName = "Tier0Value";
        private const string TopBarLabelName = "Tier0Label";
        private const string SharedJackpotContainerName = "SharedJackpotContainer";
        private const string SingleJackpotContainerName = "SingleJackpotContainer";

        /// <summary>
        /// Animator.StringToHash only turns the element names into integer keys for the
        /// CachedComponent lookups.
        /// </summary>
        private readonly int _topBarTabValueNameID = Animator.StringToHash(TopBarValueName);
        private readonly int _topBarTabLabelNameID = Animator.StringToHash(TopBarLabelName);
        private readonly int _sharedJackpotContainerNameID = Animator.StringToHash(SharedJackpotContainerName);
        private readonly int _singleJackpotContainerNameID = Animator.StringToHash(SingleJackpotContainerName);

        private CachedComponent<TextMeshProUGUI> _topBarValue = new CachedComponent<TextMeshProUGUI>();
        private CachedComponent<TextMeshProUGUI> _topBarLabel = new CachedComponent<TextMeshProUGUI>();
        private CachedComponent<RectTransform> _sharedJackpotContainer = new CachedComponent<RectTransform>();
        private CachedComponent<RectTransform> _singleJackpotContainer = new CachedComponent<RectTransform>();

        public CashManMapProgressionLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings)
        {
            // Records this mediator's kind in the inherited Type property.
            Type = CashManSlotMediator.MediatorType.MapProgression;
        }

        /// <summary>
        /// Skips null transforms and calls SetActive only when the active state differs, so
        /// repeated calls leave the object untouched.
        /// </summary>
        private void SeActive(Transform transform, bool enable)
        {
            if (transform != null && transform.gameObject.activeSelf != enable)
            {
                transform.gameObject.SetActive(enable);
            }
        }

        /// <summary>
        /// Both containers are turned off first so that at most one is active afterwards; a value
        /// other than Shared or Single leaves both hidden.
        /// </summary>
        public void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            var sharedContainer = _sharedJackpotContainer.GetValue(GameObject, _sharedJackpotContainerNameID);
            var singleContainer = _singleJackpotContainer.GetValue(GameObject, _singleJackpotContainerNameID);

            SeActive(sharedContainer, false);
            SeActive(singleContainer, false);

            switch (dispayType)
            {
                case LinkedJackpotDispayType.Shared:
                    SeActive(sharedContainer, true);
                    break;

                case LinkedJackpotDispayType.Single:
                    SeActive(singleContainer, true);
                    break;
            }
        }

        /// <summary>
        /// Returns the text element keyed by "Tier0Value"; the label getter below uses "Tier0Label"
        /// the same way.
        /// </summary>
        public TextMeshProUGUI GetTopBarValue()
        {
            return _topBarValue.GetValue(GameObject, _topBarTabValueNameID);
        }
        
        public TextMeshProUGUI GetTopBarLabel()
        {
            return _topBarLabel.GetValue(GameObject, _topBarTabLabelNameID);
        }
    }
}
