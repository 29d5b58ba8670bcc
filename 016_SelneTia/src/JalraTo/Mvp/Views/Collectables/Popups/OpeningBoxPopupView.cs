/*
 * Runs the box-opening popup as a chain of callbacks. Once the presenter's box tier is known, the
 * matching box prefab is loaded and placed, the box is animated in, and items are revealed only
 * after both the ready animation and the presenter's open-box call and asset download have
 * finished. Each animation step starts through BoxOpeningAnimationEventSystem with a trigger and
 * the callback that continues the chain. When the reveal ends, the close button and either Open
 * Next or My Collection appear; Open Next opens another box, clears the previous reveal and
 * replays the chain from the NextBox animation.
 */
using DG.Tweening;
using SelneTia.JalraTo.Collectables;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Popups;
using SelneTia.JalraTo.Mvp.Views.Collectables.Animations;
using SelneTia.JalraTo.Mvp.Views.Collectables.Items;
using SelneTia.JalraTo.Presenters;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Popups
{
    [RequireComponent(typeof(OpeningBoxPopupPresenter))]
    [RequireComponent(typeof(BoxOpeningAnimationEventSystem))]
    [RequireComponent(typeof(Animator))]
    public class OpeningBoxPopupView : AbstractCollectablesPopupView<OpeningBoxPopupPresenter>
    {
        [SerializeField] CashmanButton _dynamicCloseButton;
        [SerializeField] float _itemRevealIntervalSeconds = 0.5f;

        [Header("Reveal FX Info")]
        [SerializeField] RectTransform[] _itemContainers;
        [SerializeField] float _emitItemsDelay = 0.5f;
        [SerializeField] RectTransform _exitBoxFXParent;

        [Header("View UI Objects")]
        [SerializeField] Transform _boxContainer;
        [SerializeField] CashmanButton _openNextButton;
        [SerializeField] TMPro.TextMeshProUGUI _openNextButtonText;
        [SerializeField] CashmanButton _myCollectionButton;
        [SerializeField] TMPro.TextMeshProUGUI _myCollectionButtonText;

        /// <summary>
        /// Passed to ItemRevealFXBehaviour together with _itemContainers.
        /// </summary>
        const int _itemsPerRow = 3;
        const string BoxPrefabAnimationHierarchyName = "Capsule";

        private BoxOpeningAnimationEventSystem _openBoxAnimationEventSystem;

        /// <summary>
        /// Resolved lazily and cached; RequireComponent keeps the component present on this object.
        /// </summary>
        private BoxOpeningAnimationEventSystem BoxOpeningAnimationEventSystem
        {
            get
            {
                if (_openBoxAnimationEventSystem == null)
                {
                    _openBoxAnimationEventSystem = GetComponent<BoxOpeningAnimationEventSystem>();
                }
                return _openBoxAnimationEventSystem;
            }
        }

        private Animator _animator;

        private Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }
                return _animator;
            }
        }

        private IItemRevealFXBehaviour _itemRevealFx;

        readonly List<FXTranslation> _exitBoxFxCollection = new List<FXTranslation>();
        readonly List<ItemView> _itemViews = new List<ItemView>();

        GameObject _capsuleInstance;

        protected override void Awake()
        {
            base.Awake();
            InitView();
        }

        void InitView()
        {
            // Created once in Awake and reused for every box; PlayNextBox disposes the previous
            // reveal before the next Initialize.
            _itemRevealFx = new ItemRevealFXBehaviour(AssetModel, CashmanAudioModel, Presenter.ItemFactory, _itemContainers, _itemsPerRow, _exitBoxFXParent);
            _itemRevealFx.OnCreateItemsError += Presenter.OnCreatedItemViewsFailed;
            _itemRevealFx.OnCreateExitBoxFXError += Presenter.OnCreatedOpenBoxFXFailed;

            _myCollectionButton.SetAudioModel(CashmanAudioModel);
            _openNextButton.SetAudioModel(CashmanAudioModel);
            _dynamicCloseButton.SetAudioModel(CashmanAudioModel);

            AddViewStateButton(_dynamicCloseButton);
            _dynamicCloseButton.onClick.AddListener(Presenter.Close);
            OverrideDeviceBackButtonTarget = _dynamicCloseButton;

            // OnBoxSet receives the current tier and later changes until a non-null tier arrives.
            Presenter.BoxTier.AddListenerAndCallIt(OnBoxSet);

            SetDismissButtonActive(false); //Close button can't be active immediately

            _myCollectionButtonText.text = Translate(Localization.TranslationKeys.COLLECTABLES_BUTTON_MY_COLLECTION);
            SetMyCollectionButtonActive(false);
            _myCollectionButton.onClick.AddListener(OnMyCollectionButtonClicked);
            AddViewStateButton(_myCollectionButton);

            SetOpenNextButtonActive(false);
            _openNextButton.onClick.AddListener(OnOpenNextButtonClicked);
            AddViewStateButton(_openNextButton);

            // The container starts at zero scale, so the box stays invisible until PlayShowBox
            // sets it back to one after the prefab is created.
            _boxContainer.localScale = Vector3.zero;
        }

        private void OnOpenNextButtonClicked()
        {
            // The presenter opens the next box before the animation starts, so the open-box call
            // can run while NextBox plays; OnReadyBoxAnimationComplete then waits on
            // IsOpenBoxCallAndAssetDownloadComplete.
            Presenter.OpenBox();
            SetDismissButtonActive(false);
            SetOpenNextButtonActive(false);
            SetMyCollectionButtonActive(false);
            PlayNextBox();
        }

        private void OnMyCollectionButtonClicked()
        {
            Presenter.NavigateToCollection();
        }

        private void SetOpenNextButtonActive(bool active)
        {
            if (active)
            {
                // The label shows the remaining box count written by the presenter and is rebuilt
                // only when the button is being shown.
                Presenter.TryAndGetRemainingBoxCount(out var boxCount);
                _openNextButtonText.text = Translate(Localization.TranslationKeys.COLLECTABLES_BUTTON_OPEN_NEXT, boxCount.ToString());
            }

            _openNextButton.gameObject.SetActive(active);
            _openNextButton.interactable = active;
        }

        private void SetMyCollectionButtonActive(bool active)
        {
            _myCollectionButton.gameObject.SetActive(active);
            _myCollectionButton.interactable = active;
        }

        private void SetDismissButtonActive(bool active)
        {
            _dynamicCloseButton.gameObject.SetActive(active);
            _dynamicCloseButton.interactable = active;
        }

        private void EnableNextActionButton()
        {
            // Exactly one follow-up button appears: Open Next while more boxes can be opened,
            // otherwise My Collection.
            if (Presenter.CanOpenMoreBoxes)
            {
                SetOpenNextButtonActive(true);
            }
            else
            {
                SetMyCollectionButtonActive(true);
            }
        }

        private void OnBoxSet(IBoxTier boxTier)
        {
            if (boxTier != null)
            {
                // The handler unsubscribes itself on the first non-null tier, so the box is
                // configured once per popup; null tiers are ignored and listening continues.
                Presenter.BoxTier.OnChange -= OnBoxSet;
                ConfigureViewForTier(boxTier).Then(PlayShowBox).Fail(Presenter.ReportFailedToConfigureViewForTier);
            }
        }

        private IPromise ConfigureViewForTier(IBoxTier boxTier)
        {
            var outcome = new Promise();

            // A null prefab fails the returned promise, which OnBoxSet routes to
            // ReportFailedToConfigureViewForTier; a failed lookup is reported through
            // OnFailedToGetBoxesUIConfigurationData instead.
            Presenter.BoxesFactory.GetBoxPrefab(Presenter.BoxTierAlbum, boxTier.Id).Then((prefab) =>
            {
                if (prefab == null)
                {
                    outcome.ReportFail(new System.Exception("Failed to locate prefab for BoxTier Id: " + boxTier.Id));
                    return;
                }
                CreateBoxPrefab(prefab);
                outcome.Dispatch();
            }).Fail(Presenter.OnFailedToGetBoxesUIConfigurationData);

            return outcome;
        }

        private void CreateBoxPrefab(GameObject prefab)
        {
            _capsuleInstance = Instantiator.Instantiate<GameObject>(prefab, _boxContainer);
            // Unity gives clones a "(Clone)" suffix; this fixed name is set before the Animator on
            // this object is rebound to the new children.
            _capsuleInstance.name = BoxPrefabAnimationHierarchyName;
            // Identifier components in the new hierarchy that are not active in the hierarchy are
            // told to RegisterInactive.
            _capsuleInstance.GetComponentsInChildren<GameObjectIndentifier>(false)
                .Where((mono) => !mono.gameObject.activeInHierarchy)
                .ForEach((identifier) => identifier.RegisterInactive());
            Animator.Rebind();
        }

        void PlayShowBox()
        {
            DisableUI();
            BoxOpeningAnimationEventSystem.SetAnimationTriggerAndEventCallback(BoxOpeningTriggers.ReadyBox, OnReadyBoxAnimationComplete);
            _boxContainer.localScale = Vector3.one;

        }

        void PlayNextBox()
        {
            DisableUI();
            _itemRevealFx.Dispose();
            BoxOpeningAnimationEventSystem.SetAnimationTriggerAndEventCallback(BoxOpeningTriggers.NextBox, OnReadyBoxAnimationComplete);
        }

        void OnReadyBoxAnimationComplete()
        {
            // OnOpenBoxCallComplete ignores false values and continues only once the flag reads
            // true.
            Presenter.IsOpenBoxCallAndAssetDownloadComplete.AddListenerAndCallIt(OnOpenBoxCallComplete);
        }

        void OnOpenBoxCallComplete(bool isComplete)
        {
            if (isComplete)
            {
                // Unsubscribing before continuing stops a later flag change from starting a second
                // reveal for the same box.
                Presenter.IsOpenBoxCallAndAssetDownloadComplete.OnChange -= OnOpenBoxCallComplete;

                // Items are created under the capsule's parent, which is _boxContainer, and the
                // release animation starts only after this initialization promise resolves.
                _itemRevealFx.Initialize(Presenter.OpenedBox, _capsuleInstance.transform.parent).Then(MoveToReleaseItems);
            }
        }

        void MoveToReleaseItems()
        {
            BoxOpeningAnimationEventSystem.SetAnimationTriggerAndEventCallback(BoxOpeningTriggers.ReleaseItems, OnAnimatorReadyToRelease);
        }

        void OnAnimatorReadyToRelease()
        {
            _itemRevealFx.Play(_emitItemsDelay, _itemRevealIntervalSeconds, OnRevealFXComplete);
        }

        private void OnRevealFXComplete()
        {
            EnableUI();
            // The close button appears only when the presenter says the popup's source supports
            // it; otherwise only the next-action button appears.
            if (Presenter.DoesSourceSupportsCloseButton)
            {
                SetDismissButtonActive(true);
            }
            Presenter.LogBoxOpeningComplete();
            EnableNextActionButton();
        }
    }
}
