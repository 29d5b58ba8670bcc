/*
 * Drives one visual transition between two state containers. ExecuteLogic raises AddingViewEvent
 * and moves the destination container to first sibling, then either completes at once or waits for
 * the shared animator controller to load. After that it adds an Animator and a non-interactive
 * CanvasGroup to each container that has an exit or entry animation. Each added animator raises
 * _liveAnimationCounter, and EndAnimationBehaviour callbacks lower it. At zero, Complete strips
 * the added components and raises CompletedEvent at the end of the frame. CacheStates must run
 * before ExecuteLogic, because AddView and the animators use the cached containers.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Mvp.Components.AnimationBehaviours;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.StateMachine.Impl;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
	[Serializable]
	public class StateConnectionBehaviour : MonoBehaviour
	{
		private const string DefaultAnimatorControllerPath = "Animations/DefaultController";

		/// <summary>
		/// Static, so every instance shares one controller; AcquireController issues a load each
		/// time it finds this still null, until a load succeeds and sets it.
		/// </summary>
		private static RuntimeAnimatorController _animatorController;
		private static IModelLocator _locator;

		public BaseConnection Connection;

		public event Action<BaseState, BaseState> AddingViewEvent;

		public event Action ResettingCanvasEvent;

		public event Action<StateConnectionBehaviour> CompletedEvent;

		public event Action<StateConnectionBehaviour> AssetsLoadedEvent;

		public bool KeepConnection;

		protected GameObject _fromContainer;
		protected GameObject _toContainer;
		/// <summary>
		/// Count of animators still playing: AddAnimator raises it, OnAnimationEnd and
		/// RemoveAnimator lower it, and reaching zero in OnAnimationEnd calls Complete.
		/// </summary>
		protected int _liveAnimationCounter;
		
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
					_locator = FindObjectOfType<ApplicationModelLocator>();
				}
				return _locator;
			}
		}

		protected IApplicationModel ApplicationModel
		{
			get { return Locator.Get<IApplicationModel>(); }
		}
		
		protected TransitionAnimationComponent TransitionAnimation;

		private void Awake()
		{
			TransitionAnimation = GetComponent<TransitionAnimationComponent>();
		}

		private void Start()
		{
			AcquireController();
			AssetsLoaded();
		}

		public void CacheStates(GameObject from, GameObject to)
		{
			_fromContainer = from;
			_toContainer = to;
		}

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

		/// <summary>
		/// Polls once per frame because the load started in Start may still be pending; without
		/// this wait AddAnimator would assign a null controller.
		/// </summary>
		private IEnumerator PlayWhenControllerReady()
		{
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
				var loader = Locator.Get<AssetModel>().LoadAsset<RuntimeAnimatorController>(DefaultAnimatorControllerPath, false, true, null);
				loader.Then(animator => {
					_animatorController = animator;
				}).Fail(error => {
					Log.Error(this, error.Message);
				});
			}
		}

		/// <summary>
		/// Delays CompletedEvent to the end of the frame in which Complete requested the component
		/// removals.
		/// </summary>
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
			// Example: with both entry and exit animations the counter starts at 2; the first end
			// lowers it to 1, the second to 0 and calls Complete, and the reset to 0 absorbs any
			// extra end callbacks.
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
			// The first sibling is drawn first under Unity UI ordering, so the outgoing container
			// renders above the incoming one.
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
			if (_fromContainer != null)
			{
				RemoveAnimator(_fromContainer);
				_fromContainer = null;
			}

			if (_toContainer != null)
			{
				RemoveAnimator(_toContainer);
				_toContainer = null;
			}

			// Started on the scheduler singleton rather than on this component, so the
			// end-of-frame wait does not depend on this object staying active.
			SingletonBehaviour<CoroutineScheduler>.Instance.StartCoroutine(CompleteNextFrame());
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
			
			if (TransitionAnimation.HasExitAnimation)
			{
				var fromAnimator = AddAnimator(_fromContainer);
				fromAnimator.SetTrigger(TransitionAnimation.ExitAnimationId);
			}

			if (TransitionAnimation.HasEntryAnimation)
			{
				var toAnimator = AddAnimator(_toContainer);
				toAnimator.SetTrigger(TransitionAnimation.EntryAnimationId);
			}
		}

		protected Animator AddAnimator(GameObject stateObject)
		{
			// The group keeps the container from taking input while it animates; RemoveAnimator
			// sets interactable back before destroying it.
			var group = stateObject.AddComponent<CanvasGroup>();
			group.blocksRaycasts = false;
			group.interactable = false;
			group.alpha = 1f;

			var animator = stateObject.AddComponent<Animator>();
			// AnimatorController loads asynchronously; ExecuteLogic waits for it before animators
			// are added.
			animator.runtimeAnimatorController = AnimatorController;
			var animationBehaviour = animator.GetBehaviour<EndAnimationBehaviour>();
			animationBehaviour.AnimationEndEvent += OnAnimationEnd;
			_liveAnimationCounter++;

			return animator;
		}

		protected void RemoveAnimator(GameObject stateObject)
		{
			var group = stateObject.GetComponent<CanvasGroup>();
			if (group != null)
			{
				group.interactable = true;
				Destroy(group);
			}
			
			var animator = stateObject.GetComponent<Animator>();
			if (animator != null)
			{
				var animationBehaviour = animator.GetBehaviour<EndAnimationBehaviour>();
				if (animationBehaviour != null)
				{
					animationBehaviour.AnimationEndEvent -= OnAnimationEnd;
					// Guarded so that a removal after OnAnimationEnd has already reset the counter
					// cannot drive it below zero.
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
