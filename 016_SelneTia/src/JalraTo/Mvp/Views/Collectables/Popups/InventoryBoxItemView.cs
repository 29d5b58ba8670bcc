/*
 * Shows one box tier's inventory count with a button that opens a box. Initialize passes the album
 * and tier to the presenter and sets the count. It also requests the tier's inventory sprite
 * asynchronously and wires the click handler. A failed sprite load is logged as a warning and
 * reported to the presenter. SetCount refreshes the label and button state when the count changes.
 */
using System;
using SelneTia.JalraTo.Data.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Mvp.Views.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Views.Collectables.Popups;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domains.Collectables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JalraTo.Mvp.Views.Collectables.Popups
{
    [RequireComponent(typeof(InventoryBoxItemPresenter))]
    public class InventoryBoxItemView : ViewBehaviour<InventoryBoxItemPresenter>
    {
        /// <summary>
        /// The placeholders are tier id, asset id and exception message, filled in by
        /// OnGetBoxSpriteAssetsFailed.
        /// </summary>
        private static readonly string FailedToLoadBoxSpriteErrorMessageFormat = "Failed to load sprite for a box. Tier ID: {0}; Asset ID: {1}. Exception Message: {2}";

        [SerializeField] private Button _button;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _image;

        public IBoxTier BoxTier => Presenter.BoxTier;

        public Button Button
        {
            get { return _button; }
        }

        public void Initialize(IAlbum album, IBoxTier boxTier, int count)
        {
            Presenter.SetAlbumAndBoxTier(album, boxTier);
            UpdateView(count);

            // The sprite arrives later. Until then the Image keeps whatever sprite it already had.
            Presenter.BoxesFactory.GetBoxSprite(album, boxTier.Id, BoxSpriteType.Inventory)
                .Then(boxSprite =>
                {
                    _image.sprite = boxSprite;
                })
                .Fail(OnGetBoxSpriteAssetsFailed);

            _button.onClick.AddListener(OnOpenBoxClicked);
        }

        private void OnGetBoxSpriteAssetsFailed(Exception exception)
        {
            Log.Warn(this, string.Format(FailedToLoadBoxSpriteErrorMessageFormat, Presenter.BoxTier.Id, Presenter.BoxTier.AssetId, exception.Message));
            Presenter.ReportViewLoadFailed();
        }

        private void OnOpenBoxClicked()
        {
            // Disabled before navigating so that further clicks do nothing. UpdateView enables it
            // again once a positive count is set.
            _button.interactable = false;
            Presenter.GoToOpenBox();
        }

        public void SetCount(int count)
        {
            UpdateView(count);
        }

        private void UpdateView(int count)
        {
            _text.text = count.ToString();

            // Regular tiers stay visible at zero with a disabled button. Live-ops tiers are hidden
            // entirely, so a count of 0 deactivates the whole object and a count of 3 shows it
            // with an enabled button.
            if (!Presenter.BoxTier.IsLiveOps)
            {
                _button.interactable = count > 0;
            }
            else
            {
                //Hide liveops boxes that the player does not have in their inventory.
                gameObject.SetActive(count > 0);
                _button.interactable = count > 0;
            }
        }
    }
}
