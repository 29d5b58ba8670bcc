/*
 * Binds a CRM image popup view to its presenter's observable state: image, frame, close button and
 * hidden flag. Awake wires those bindings, and OnEnable and OnDisable strip and restore them
 * together with the image-button click. Either a click or a dismiss first removes listeners and
 * disables the buttons so no second input gets through, then notifies the presenter. After a
 * click, any reward animations the library lists for the presenter's Crm are queued on a promise
 * chain and started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Data.Crms;
using SelneTia.JalraTo.Data.Crms.RewardAnimations;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.Crms;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Promises;
using SelneTia.Framework.Promises.Impl;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Crm
{
    public class GenericCrmImageView<T> : ViewBehaviour<T> where T : GenericCrmPresenter
    {
        public RawImage Image;
        public AspectRatioFitter AspectRatioFitter;
        public GameObject Frame;

        public Button CloseButton;
        public Button ImageButton;

        /// <summary>
        /// Optional; when unset, a click only notifies the presenter and no reward animation runs.
        /// </summary>
        [SerializeField] private CrmRewardAnimationLibrary _crmRewardAnimationLibrary;

        protected virtual void Awake()
        {
            Presenter.IsHidden.AddListenerAndCallIt(SetHidden);
            Presenter.Image.AddListenerAndCallIt(SetImage);
            Presenter.ShowFrame.AddListenerAndCallIt(SetShowBackground);
            Presenter.ShowCloseButton.AddListenerAndCallIt(SetShowCloseButton);
        }

        protected virtual void OnEnable()
        {
            // Clear first so the bindings added in Awake are not doubled, then restore them.
            RemoveAllListeners();
            Presenter.Image.AddListenerAndCallIt(SetImage);
            Presenter.ShowFrame.AddListenerAndCallIt(SetShowBackground);
            Presenter.ShowCloseButton.AddListenerAndCallIt(SetShowCloseButton);
            SubscribeToBackroundClick();
        }

        protected virtual void OnDisable()
        {
            // Listeners are stripped when disabled; OnEnable re-adds the image click and the
            // presenter bindings.
            RemoveAllListeners();
        }

        /// <summary>
        /// Subclasses can override this to stop the image button from being wired.
        /// </summary>
        protected virtual void SubscribeToBackroundClick()
        {
            if (ImageButton != null)
            {
                ImageButton.onClick.AddListener(OnImageClicked);
            }
        }

        /// <summary>
        /// Acts only when the current state differs from the request. Active and hidden=true gives
        /// isVisible false, which differs, so the object is deactivated. Active and hidden=false
        /// gives false equal to false, so nothing changes.
        /// </summary>
        protected virtual void SetHidden(bool hidden)
        {
            var isVisible = !gameObject.activeSelf;
            if (isVisible != hidden)
            {
                gameObject.SetActive(!hidden);
            }
        }

        private void OnImageClicked()
        {
            OnClicked();
        }

        /// <summary>
        /// Listeners are removed and buttons disabled before the presenter is told, so a repeat
        /// click during the handoff cannot call Clicked twice.
        /// </summary>
        private void OnClicked(IDictionary<String, String> data = null)
        {
            RemoveAllListeners();
            DisableInteraction();
            Presenter.Clicked(data);
            RunRequiredRewardAnimations();
        }

        /// <summary>
        /// Each animation becomes a chain step that returns the promise from RunRewardAnimation,
        /// and Do starts the chain. An empty result builds no chain.
        /// </summary>
        protected void RunRequiredRewardAnimations()
        {
            if(_crmRewardAnimationLibrary != null)
            {
                IEnumerable<CrmRewardAnimationViewData> rewardAnimations = _crmRewardAnimationLibrary.GetRewardAnimationDataForCrm(Presenter.Crm);
                if(rewardAnimations.Any())
                {
                    IPromiseChain chain = new PromiseChain();

                    foreach(CrmRewardAnimationViewData rewardsAnimation in rewardAnimations)
                    {
                        // The foreach variable is a fresh copy each iteration, so each lambda
                        // keeps its own entry.
                        chain.Chain(() => RunRewardAnimation(rewardsAnimation));
                    }

                    chain.Do();
                }
            }
        }

        /// <summary>
        /// Returns a promise that fails at once if the prefab is null or has no
        /// INotifyAnimationComplete component. Otherwise the promise resolves when the spawned
        /// animation reports completion.
        /// </summary>
        private IPromise RunRewardAnimation(CrmRewardAnimationViewData rewardsViewData)
        {
            var outcome = new Promise();

            if(rewardsViewData.ViewPrefab == null)
            {
                outcome.ReportFail(new NullReferenceException("rewardsViewData.ViewPrefab cannot be null!"));
                return outcome;
            }
            var viewObject = Instantiator.Instantiate(rewardsViewData.ViewPrefab, transform);
            // Later siblings draw over earlier ones in Unity UI, so the animation appears above
            // the popup's other children.
            viewObject.transform.SetAsLastSibling();
            var view = viewObject.GetComponentInChildren<INotifyAnimationComplete>();
            if(view == null)
            {
                outcome.ReportFail(new Exception("Missing control class implementing INotifyAnimationComplete"));
                return outcome;
            }
            // The local handler captures both the promise and the view data, so completion reports
            // the right AnimationType before the promise resolves.
            view.AnimationCompletedAction += OnAnimationComplete;
            view.Go();


            void OnAnimationComplete()
            {
                Presenter.OnRewardAnimationComplete(rewardsViewData.AnimationType);
                outcome.Dispatch();
            }

            return outcome;
        }

        private void OnDismiss()
        {
            RemoveAllListeners();
            DisableInteraction();
            Presenter.Dismiss();
        }

        /// <summary>
        /// ImageButton may be unassigned; CloseButton is used without a check.
        /// </summary>
        protected virtual void DisableInteraction()
        {
            if (ImageButton != null)
            {
                ImageButton.interactable = false;
            }
            
            CloseButton.interactable = false;
        }

        protected virtual void RemoveAllListeners()
        {
            CloseButton.onClick.RemoveAllListeners();
            if (ImageButton != null)
            {
                ImageButton.onClick.RemoveAllListeners();
            }
            Presenter.Image.OnChange -= SetImage;
            Presenter.ShowFrame.OnChange -= SetShowBackground;
            Presenter.ShowCloseButton.OnChange -= SetShowCloseButton;
        }

        private void SetImage(Texture texture)
        {
            Image.texture = texture;
            // Aspect is width over height, e.g. 1024x512 gives 2; the float cast avoids integer
            // division. A banner with no image sets none.
            if (texture != null)
            {
                AspectRatioFitter.aspectRatio = texture.width / (float)texture.height;
            }
        }

        private void SetShowBackground(bool showBackground)
        {
            // The frame follows the flag.
            Frame.SetActive(showBackground);
        }
        
        /// <summary>
        /// Showing the button adds OnDismiss to its click; hiding it clears every click listener on
        /// it.
        /// </summary>
        private void SetShowCloseButton(bool showCloseButton)
        {
            if (CloseButton != null)
            {
                CloseButton.gameObject.SetActive(showCloseButton);

                if (showCloseButton)
                {
                    CloseButton.onClick.AddListener(OnDismiss);
                }
                else
                {
                    CloseButton.onClick.RemoveAllListeners();
                }
            }
        }
    }
}
