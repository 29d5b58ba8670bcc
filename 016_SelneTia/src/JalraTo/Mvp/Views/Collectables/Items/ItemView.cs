/*
 * Displays one collectable item and plays its unlock reveal. InitializeView hands the item to the
 * presenter, applies the sprite and rarity frames, subscribes to the item's status event and draws
 * the starting state through the child ItemController. Later status events redraw from the item's
 * current state, and OnDestroy removes that subscription. PlayReveal starts the unlock animation
 * and returns a promise that RevealCompleted dispatches when the controller's finish event fires,
 * and the new badge is then shown. InitializeView must run before PlayReveal or any status update,
 * because both use the controller it looks up.
 */
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Items;
using SelneTia.JalraTo.Mvp.Views.Collectables.AssetData;
using SelneTia.JalraTo.Views;
using SelneTia.JalraTo.Views.Collectables;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Items
{
    [RequireComponent(
    typeof(ItemPresenter),
    typeof(LayoutElement),
    typeof(CanvasGroup))]
    public class ItemView : ViewBehaviour<ItemPresenter>
    {
        [SerializeField] private Image _itemImage;
#pragma warning disable CS0108
        /// <summary>
        /// The warning about hiding an inherited member is suppressed for this field. The badge is
        /// toggled by UpdateView, RevealCompleted and HideNewBadge.
        /// </summary>
        [SerializeField] protected GameObject NewBadge;
#pragma warning restore CS0108
        /// <summary>
        /// Non-null only while a reveal is pending. Repeated PlayReveal calls return it, and
        /// RevealCompleted clears it.
        /// </summary>
        private IPromise _revealOutcome;
        private bool _isRevealing;
        private ISetViewConfiguration _setViewConfig;
        private ItemController _itemController;
        private CollectablesItemContainerComponentReference _componentReference;
        private bool _isSetView;
        private bool _isNewlyCollectedItem;
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Looked up on first use and cached. ApplyRarityAssetsToView reaches it through
        /// GetComponentReference.
        /// </summary>
        private CollectablesItemContainerComponentReference ComponentReference
        {
            get
            {
                if (_componentReference == null)
                {
                    _componentReference = GetComponent<CollectablesItemContainerComponentReference>();
                }

                return _componentReference;
            }
        }

        public IItem Item => Presenter.Item;

        private T GetComponentReference<T>(int id) where T : Component
        {
            return ComponentReference.Get<T>(id);
        }

        public bool IsRevealing => _isRevealing;

        /// <summary>
        /// The badge shows only for newly collected items outside a set view. For example,
        /// isSetView false with isNewlyCollectedItem true gives true.
        /// </summary>
        private bool ShouldShowNewBadge => !_isSetView && _isNewlyCollectedItem;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Presenter.Item is null if InitializeView never ran, so there is nothing to
            // unsubscribe.
            if (Presenter.Item != null)
            { 
                Presenter.Item.StatusUpdated -= OnStatusUpdated;
            }
        }

        public void InitializeView(IItem item, Sprite sprite, IItemRarityAssetCollection rarityAssets, bool isSetView, ItemState? overrideState = null, bool isNewlyCollectedItem = false)
        {
            // The presenter must hold the item before the state fallback below reads
            // Presenter.Item.State.
            Presenter.SetItem(item);
            // UpdateView and PlayReveal use this controller, so they depend on this call having
            // run first.
            _itemController = GetComponentInChildren<ItemController>();
            _isSetView = isSetView;
            _isNewlyCollectedItem = isNewlyCollectedItem;

            _itemImage.sprite = sprite;
            ApplyRarityAssetsToView(rarityAssets);

            item.StatusUpdated += OnStatusUpdated;
            _itemController.OnFinishAnim.AddListener(RevealCompleted);
            // An explicit overrideState wins over the item's own state.
            var state = !overrideState.HasValue ? Presenter.Item.State : overrideState.Value;
            UpdateView(state);
        }

        private void ApplyRarityAssetsToView(IItemRarityAssetCollection rarityAssets)
        {
            var unlockedFrameImage = GetComponentReference<Image>(CollectablesItemContainerComponentLink.UnlockedFrameImageId);
            var lockedFrameImage = GetComponentReference<Image>(CollectablesItemContainerComponentLink.LockedFrameImageId);

            unlockedFrameImage.sprite = rarityAssets.UnlockedSprite;
            lockedFrameImage.sprite = rarityAssets.LockedSprite;

            var starsContainer = GetComponentReference<RectTransform>(CollectablesItemContainerComponentLink.StarsContainerId);
            var starsPrefab = rarityAssets.StarsPrefab;
            // A new stars prefab instance is parented under the stars container each time this
            // runs.
            Instantiator.Instantiate(starsPrefab, starsContainer);
        }

        private void OnStatusUpdated()
        {
            UpdateView(Presenter.Item.State);
        }

        private void UpdateView(ItemState state)
        {
            // The badge is recomputed on every redraw, so a badge that RevealCompleted turned on
            // goes back to ShouldShowNewBadge on the next status update.
            NewBadge.gameObject.SetActive(ShouldShowNewBadge);
            _itemController.SetState(state, _isSetView);
        }

        /// <summary>
        /// Fades the whole item through its CanvasGroup. ItemRevealFXBehaviour sets this to 0 when
        /// it places created views.
        /// </summary>
        public float Alpha
        {
            get
            {
                return CanvasGroup.alpha;
            }

            set
            {
                CanvasGroup.alpha = value;
            }
        }

        private CanvasGroup CanvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }

                return _canvasGroup;
            }
        }
        public IPromise PlayReveal()
        {
            // A second call during a reveal returns the same pending promise instead of restarting
            // the animation.
            if (_revealOutcome != null)
            {
                return _revealOutcome;
            }

            _revealOutcome = new Promise();
            _isRevealing = true;
            _itemController.PlayUnlockAnimation();
            PlayClip("collectables_embedded/NewItemLand");
            return _revealOutcome;
        }

        private void RevealCompleted()
        {
            // The this != null check uses Unity's destroyed-object comparison, so a callback
            // arriving after destruction does nothing. A null outcome means no reveal is pending.
            if (this != null && _revealOutcome != null)
            {
                _isRevealing = false;
                _revealOutcome.Dispatch();
                // Cleared after dispatch so that a later PlayReveal starts a fresh reveal.
                _revealOutcome = null;
                // After a reveal, the badge is shown whatever ShouldShowNewBadge says.
                NewBadge.gameObject.SetActive(true);
            }
        }

        public void HideNewBadge()
        {
            NewBadge.gameObject.SetActive(false);
        }
    }
}
