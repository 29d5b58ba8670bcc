/*
 * Runs one visual transition between a leaving and an entering state object and reports its
 * progress through events. On Start it raises AssetsLoadedEvent; the listener then hands both
 * containers to CacheStates and calls ExecuteLogic. ExecuteLogic raises AddingViewEvent and either
 * completes at once or waits for the shared animator controller, attaches animators and counts
 * live animations. When that count reaches zero, Complete strips the added components and raises
 * CompletedEvent at the end of the frame. The controller and model locator are static, so every
 * instance shares one load.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Mvp.Components.AnimationBehaviours;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.StateMachine.Impl;
using UnityEngine;
using ApplicationModel = SelneTia.Framework.Mvp.Models.Application.ApplicationModel;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    [Serializable]
    public class StateConnectionBehaviour : MonoBehaviour
    {
        private const string DefaultAnimatorControllerPath = "Animations/DefaultController";

        public event Action<BaseState, BaseState> AddingViewEvent;
        public event Action ResettingCanvasEvent;
        public event Action<StateConnectionBehaviour> CompletedEvent;
        public event Action<StateConnectionBehaviour> AssetsLoadedEvent;

        public BaseConnection Connection;
        public bool KeepConnection = false;

        protected GameObject _fromContainer;
        protected GameObject _toContainer;
        /// <summary>
        /// Each read starts a load if the shared controller is still missing; the load resolves
        /// through a promise, so the value can still be null on the first read.
        /// </summary>
        protected RuntimeAnimatorController AnimatorController
        {
            get
            {
                AcquireController();
                return _animatorController;
            }
        }
        protected IModelLocator Locator
        {
            get
            {
                if (_locator == null)
                {
                    _locator = FindObjectOfType<JalraTo.Mvp.Models.ApplicationModelLocator>();
                }
                return _locator;
            }
        }

        protected ApplicationModel ApplicationModel
        {
            get { return Locator.Get<ApplicationModel>(); }
        }

        /// <summary>
        /// Number of animators added by AddAnimator whose end has not been reported yet; Complete
        /// runs when it drops back to zero.
        /// </summary>
        protected int _liveAnimationCounter = 0;

        private static RuntimeAnimatorController _animatorController;
        private static IModelLocator _locator;
        protected TransitionAnimationComponent TransitionAnimation;

        private void Awake()
        {
            TransitionAnimation = GetComponent<TransitionAnimationComponent>();
        }

        private void Start()
        {
            // Start runs after the creator has subscribed in the same call that instantiated the
            // prefab, so those listeners hear AssetsLoadedEvent.
            AcquireController();
            AssetsLoaded();
        }

        public void CacheStates(GameObject from, GameObject to)
        {
            _fromContainer = from;
            _toContainer = to;
        }

        /// <summary>
        /// CacheStates must be called first: AddView moves the to container, and the animators are
        /// attached to both cached containers.
        /// </summary>
        public virtual void ExecuteLogic()
        {
            AddView();

            if (TransitionAnimation == null || !TransitionAnimation.HasAnimations)
            {
                Complete();
            }
            else
            {
                StartCoroutine(PlayWhenControllerReady());
            }
        }

        private IEnumerator PlayWhenControllerReady()
        {
            // Polls once per frame because AcquireController's load only sets the static field
            // when its promise resolves.
            while (_animatorController == null)
            {
                yield return null;
            }

            TryAddAnimatorToStatesAndPlay();
        }

        private void AcquireController()
        {
            if (_animatorController == null)
            {
                Locator.Get<AssetModel>().LoadAsset<RuntimeAnimatorController>(DefaultAnimatorControllerPath)
                       .Then(animator => { _animatorController = animator; })
                       .Fail(error => Log.Error(this, error.Message));
            }
        }

        private IEnumerator CompleteNextFrame()
        {
            yield return new WaitForEndOfFrame();

            if (CompletedEvent != null)
            {
                CompletedEvent(this);
            }
        }

        private void OnAnimationEnd(Animator animator)
        {
            animator.StopPlayback();
            // With both exit and entry animations the counter is 2, so only the second end report
            // calls Complete; the reset to zero guards against extra reports.
            if (--_liveAnimationCounter <= 0)
            {
                _liveAnimationCounter = 0;
                Complete();
            }
        }

        protected virtual void AddingView()
        {
        }

        protected void AddView()
        {
            AddingView();

            if (AddingViewEvent != null) 
            {
                AddingViewEvent(Connection.From as BaseState, Connection.To as BaseState);
            }
            // As first child the entering view is drawn behind its siblings, so the leaving view
            // stays on top while it animates out.
            _toContainer.transform.SetAsFirstSibling();
        }

        protected void AssetsLoaded()
        {
            if (AssetsLoadedEvent != null)
            {
                AssetsLoadedEvent(this);
            }
        }

        protected virtual void Complete()
        {
            // Removing the animators also unsubscribes from their end behaviours, so late end
            // reports no longer reach OnAnimationEnd.
            RemoveAnimator(_fromContainer);
            _fromContainer = null;
            RemoveAnimator(_toContainer);
            _toContainer = null;

            // CompletedEvent is raised at the end of the frame, after the Destroy calls above have
            // taken effect.
            StartCoroutine(CompleteNextFrame());
        }

        protected void ResetCanvas()
        {
            if (ResettingCanvasEvent != null)
            {
                ResettingCanvasEvent();
            }
        }

        protected void TryAddAnimatorToStatesAndPlay()
        {
            if (TransitionAnimation == null)
            {
                return;
            }

            // Exit plays on the leaving container and entry on the entering one; each adds one to
            // the live counter through AddAnimator.
            if (TransitionAnimation.HasExitAnimation)
            {
                var animator = AddAnimator(_fromContainer);
                animator.SetTrigger(TransitionAnimation.ExitAnimationId);
            }
            if (TransitionAnimation.HasEntryAnimation)
            {
                var animator = AddAnimator(_toContainer);
                animator.SetTrigger(TransitionAnimation.EntryAnimationId);
            }
        }

        protected Animator AddAnimator(GameObject stateObject)
        {
            // The CanvasGroup keeps the view from taking clicks or raycasts while it animates;
            // RemoveAnimator restores interactable and destroys it.
            var canvasGroup = stateObject.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            canvasGroup.alpha = 1f;
            
            var animator = stateObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = AnimatorController;
            // The end behaviour comes from the shared controller's state machine and reports back
            // through OnAnimationEnd.
            var endAnimationBehaviour = animator.GetBehaviour<EndAnimationBehaviour>();
            endAnimationBehaviour.AnimationEndEvent += OnAnimationEnd;
            _liveAnimationCounter++;
            return animator;
        }

        /// <summary>
        /// Does nothing for components that are absent, so it also runs after a transition that
        /// added no animators.
        /// </summary>
        protected void RemoveAnimator(GameObject stateObject)
        {
            var canvasGroup = stateObject.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.interactable = true;
                Destroy(canvasGroup);
            }

            Animator animator = stateObject.GetComponent<Animator>();
            if (animator != null)
            {
                var endAnimationBehaviour = animator.GetBehaviour<EndAnimationBehaviour>();
                if (endAnimationBehaviour != null)
                {
                    endAnimationBehaviour.AnimationEndEvent -= OnAnimationEnd;
                    // Keeps the counter from going negative when end reports already brought it to
                    // zero.
                    if (_liveAnimationCounter > 0)
                    {
                        _liveAnimationCounter--;
                    }
                }

                Destroy(animator);
            }
        }
    }
}
