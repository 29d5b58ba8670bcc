/*
 * One box-tier icon in the bet-up display. Initialize stores the tier and takes the foreground and
 * background sprites for its asset id from a serialized configuration asset. Afterwards the
 * container sets IsViewEnabled, which shows or hides only the foreground image.
 */
using SelneTia.JalraTo.Data.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    public class BetUpBoxView : BasicViewBehaviour
    {
        public IBoxTier BoxTier
        {
            get
            {
                return _boxTier;
            }
        }
        /// <summary>
        /// Write-only; the view is refreshed only when the value actually changes, so repeated sets
        /// of the same value do nothing.
        /// </summary>
        public bool IsViewEnabled
        {
            set
            {
                if (value != _isViewEnabled)
                {
                    _isViewEnabled = value;
                    UpdateView();
                }
            }
        }

        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private Image _foregroundImage;

        private const float UnavailableBrightness = 0.22f;

        private IBoxTier _boxTier;

        [SerializeField]
        private BoxesUIConfigurationData _boxesUiConfigurationData;
        private bool _isViewEnabled = true;

        public void Initialize(IBoxTier boxTier)
        {
            _boxTier = boxTier;

            _foregroundImage.sprite = _boxesUiConfigurationData.GetBoxTierSprite(_boxTier.AssetId, BoxSpriteType.Notification);
            _backgroundImage.sprite = _boxesUiConfigurationData.GetBoxTierSprite(_boxTier.AssetId, BoxSpriteType.BetUpTooltipBackground);
            // Applies the current enabled state, which starts as true, to the freshly assigned
            // sprite.
            UpdateView ();
        }

        private void UpdateView()
        {
            _foregroundImage.enabled = _isViewEnabled;
        }
    }
}
