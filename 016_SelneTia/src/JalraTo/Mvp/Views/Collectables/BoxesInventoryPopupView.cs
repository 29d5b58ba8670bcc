/*
 * Shows the player's boxes as one entry per box tier with its count. Once an album is available,
 * and again on each BoxCountsUpdated, the presenter's box list is reconciled with the existing
 * views, which are keyed by tier id. Unknown tiers get a new view cloned from a template. Known
 * tiers get their new count. Tiers missing from the list drop to zero rather than being removed.
 * The entries are then re-sorted, with live-ops tiers first and then by id. Buttons need the UI
 * active, the tutorial complete and at least one box of that tier.
 */
using System;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.AlbumSets;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using JalraTo.Mvp.Views.Collectables.Popups;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    [RequireComponent(typeof(BoxesInventoryPopupPresenter))]
    public class BoxesInventoryPopupView : AbstractCollectablesPopupView<BoxesInventoryPopupPresenter>
    {
        [SerializeField]
        private InventoryBoxItemView _inventoryBoxItemView;
        [SerializeField]
        private RectTransform _container;
        private string _analyticsLocation;

        /// <summary>
        /// Views are added but never removed, so a tier that disappears from the presenter's list
        /// keeps its entry with count 0.
        /// </summary>
        private readonly IDictionary<int, InventoryBoxItemView> _views = new Dictionary<int, InventoryBoxItemView>();

        protected override bool AreButtonsViewStateControlled
        {
            get { return false; }
        }

        protected override void Awake()
        {
            base.Awake();

            Presenter.Album.AddListenerAndCallIt(InitializeViewForAlbum);
            Presenter.BoxCountsUpdated += OnUpdateBoxCount;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Presenter.BoxCountsUpdated -= OnUpdateBoxCount;
            Presenter.Album.OnChange -= InitializeViewForAlbum;
        }

        private bool AreButtonsInteractable
        {
            get { return UiEnabledAndStateActive.Value && Presenter.IsTutorialComplete; }
        }

        protected override void UpdateButtonsState()
        {
            BackButton.interactable = AreButtonsInteractable;
            foreach (var view in _views.Values)
            {
                // A tier with zero boxes stays disabled even when everything else allows input.
                view.Button.interactable = AreButtonsInteractable && Presenter.GetBoxCount(view.BoxTier) > 0;
            }
        }

        private void InitializeViewForAlbum(IAlbum album)
        {
            if (album == null)
                return;

            // The serialized view acts as the template for every entry and is hidden itself.
            // Clones start inactive too, which is why CreateBoxView activates each one.
            _inventoryBoxItemView.gameObject.SetActive(false);
            OnUpdateBoxCount();
        }

        private void OnUpdateBoxCount()
        {
            var allBoxes = Presenter.GetAllBoxes();
            // A snapshot of the views that existed before this pass. Whatever is still in it after
            // the loop was not in the presenter's list.
            var allUpdatedBoxEntries = new List<InventoryBoxItemView>(_views.Values);

            // creates or modifies the existing view
            foreach (var keyValue in allBoxes)
            {
                var tier = keyValue.Key;
                var boxCount = keyValue.Value;

                InventoryBoxItemView boxView;
                if (!_views.TryGetValue(tier.Id, out boxView))
                {
                    // Newly created views are not in the snapshot, so the zeroing loop never
                    // touches them.
                    CreateBoxView(tier, boxCount);
                }
                else
                {
                    // modify set view
                    boxView.SetCount(boxCount);

                    // remove from the update list
                    allUpdatedBoxEntries.Remove(boxView);
                }
            }

            foreach (var notUpdatedBox in allUpdatedBoxEntries)
            {
                // For example, if tiers 1, 2 and 3 had views and the presenter now returns only 1
                // and 3, tier 2 shows 0.
                notUpdatedBox.SetCount(0);
            }

            SortInventoryOrder();
        }

        /// <summary>
        /// Registers the button with the base view's state tracking before initialising. The view
        /// is stored under the tier id, so a second call for the same id would replace the
        /// dictionary entry.
        /// </summary>
        private void CreateBoxView(IBoxTier tier, int count)
        {
            if (tier == null)
                throw new ArgumentNullException("tier");

            // Create the box view
            InventoryBoxItemView boxView = Instantiator.Instantiate(_inventoryBoxItemView, _container);

            // Add to state tracker
            AddViewStateButton(boxView.Button);

            // Init the box view
            boxView.Initialize(Presenter.Album.Value, tier, count);
            boxView.gameObject.SetActive(true);

            // Add the box view to the dictionary
            _views[tier.Id] = boxView;
        }

        private void SortInventoryOrder()
        {
            // OrderBy on a bool puts false before true, so the key !IsLiveOps places live-ops
            // tiers first. For example, live-ops id 5 and regular ids 2 and 1 end up ordered 5, 1,
            // 2.
            List<InventoryBoxItemView> items = _views.Values.OrderBy(OrderByLiveOpsFirst).ThenBy(OrderByBoxId).ToList();

            for (int i = 0; i < items.Count; i++)
            {
                items[i].transform.SetSiblingIndex(i);
            }

            // Sibling indices alone do not move the entries until the layout is rebuilt; this
            // applies the new order in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_container);
        }

        private static readonly Func<InventoryBoxItemView, bool> OrderByLiveOpsFirst = view => !view.BoxTier.IsLiveOps;
        private static readonly Func<InventoryBoxItemView, int> OrderByBoxId = view => view.BoxTier.Id;
    }
}
