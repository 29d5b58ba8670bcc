/*
 * Abstract base for a carousel tile view that routes its renderable state (visibility, dirty flag,
 * transform and renderers) through a CorouselRenderableDelegate bound to its own GameObject. Its
 * configuration supplies a TileSize that maps to a grid footprint, and setting the configuration
 * raises OnConfigurationAdded. Pointer down records time and position; pointer up or exit turns
 * them into click duration, release distance and a screen-normalized velocity for subclasses.
 * ExecuteFunction runs a callback at once or after a delay through the shared coroutine scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Carousel.Generic
{
	using CorouselRenderableDelegate = global::CorouselRenderableDelegate;

	[ExecuteInEditMode]
	public abstract class CarouselTileView : BasicViewBehaviour, ICarouselRenderableComponent, ICarouselTile, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		public event Action<CarouselTileView> OnConfigurationAdded;

		protected float MaximumClickTimeDuration = 0.3f;
		protected float MaximumNormalizedDistanceReleaseOffset = 0.03f;
		private float downTime;

		protected float ClickTime;
		protected float ClickReleaseOffset;
		protected float NormalizedVelocity;
		protected float NormalizedReleaseOffset;

		private Vector2 _clickPosition;
		private Vector2 _releasePosition;

		private ITileConfiguration _configuration;

		public Button button;

		public GameShowCasePresenter GameShowCasePresenter;

		private CorouselRenderableDelegate _corouselRenderableDelegate;

		public abstract void UpdateStatus();

		public abstract void SetupLinks();

		public abstract void TilePressedCallback();

		protected abstract void OnVisibilityChanged();

		public bool IsDirty
		{
			get { return CorouselRenderableDelegate.IsDirty; }
			set { CorouselRenderableDelegate.IsDirty = value; }
		}

		protected CorouselRenderableDelegate CorouselRenderableDelegate
		{
			get
			{
				if (_corouselRenderableDelegate == null)
				{
					_corouselRenderableDelegate = new CorouselRenderableDelegate();
				}
				// The GameObject is reassigned on every access, so the delegate always targets
				// this view's current object.
				_corouselRenderableDelegate.GameObject = gameObject;
				return _corouselRenderableDelegate;
			}
		}

		public ITileConfiguration Configuration
		{
			get
			{
				return _configuration;
			}
			set
			{
				_configuration = value;
				// The event is raised on every assignment, including null or an unchanged value.
				if (OnConfigurationAdded != null)
				{
					OnConfigurationAdded(this);
				}
			}
		}

		public RectTransform Transform
		{
			get { return CorouselRenderableDelegate.Transform; }
		}

		public TileSize TileSize
		{
			get
			{
				return Configuration.TileSize;
			}
		}

		/// <summary>
		/// Footprint in grid cells. Sizes Small, Tall and Wide are 1 wide and Huge is 2 wide. An
		/// unknown size gives 0.
		/// </summary>
		public int Width
		{
			get
			{
				if (TileSize == TileSize.Small)
				{
					return 1;
				}
				else if (TileSize == TileSize.Tall || TileSize == TileSize.Wide)
				{
					return 1;
				}
				else if (TileSize == TileSize.Huge)
				{
					return 2;
				}
				return 0;
			}
		}

		/// <summary>
		/// Height in grid cells: Small is 1; Tall, Wide and Huge are 2; an unknown size gives 0.
		/// </summary>
		public int Height
		{
			get
			{
				if (TileSize == TileSize.Small)
				{
					return 1;
				}
				else if (TileSize == TileSize.Tall || TileSize == TileSize.Wide)
				{
					return 2;
				}
				else if (TileSize == TileSize.Huge)
				{
					return 2;
				}
				return 0;
			}
		}

		public void ActivateVisibility(bool value)
		{
			CorouselRenderableDelegate.ActivateVisibility(value);
		}

		private void OnEnable()
		{
			// Subscribing here and unsubscribing in OnDisable keeps one handler per enable cycle;
			// SetupLinks also reruns on each enable.
			CorouselRenderableDelegate.OnVisibilityChanged += OnVisibilityChanged;
			SetupLinks();
		}

		private void OnDisable()
		{
			CorouselRenderableDelegate.OnVisibilityChanged -= OnVisibilityChanged;
		}

		private void GetTouchReleaseInformation(PointerEventData eventData)
		{
			ClickTime = Time.timeSinceLevelLoad - downTime;
			_releasePosition = eventData.position;
			// Distance is in screen pixels and is normalized by screen width. Pressing at x 100
			// and releasing at x 154 on a 1080-wide screen after 0.2 s gives an offset of 54, a
			// normalized offset of 0.05 and a velocity of 0.25 per second.
			ClickReleaseOffset = Vector2.Distance(_clickPosition, _releasePosition);
			NormalizedReleaseOffset = ClickReleaseOffset / Screen.width;
			NormalizedVelocity = NormalizedReleaseOffset / ClickTime;
		}

		private IEnumerator WaitingSeconds(float time, Action callback)
		{
			// Non-positive times skip the wait, but the callback still waits for the end of the
			// frame.
			if (time > 0)
			{
				yield return new WaitForSeconds(time);
			}
			yield return new WaitForEndOfFrame();
			if (callback != null)
			{
				callback();
			}

		}

		protected void ExecuteFunction(float time, Action callback)
		{
			// Only an exact zero runs the callback synchronously. Any other value, negative
			// included, goes through the scheduler's lobby group and fires no earlier than the end
			// of the frame.
			if (time == 0)
			{
				if (callback != null)
				{
					callback();
				}
			}
			else
			{
				SelneTia.Framework.Utilities.SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(WaitingSeconds(time, callback), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
			}
		}

		public virtual void Initialize()
		{
			CorouselRenderableDelegate.Initialize();
		}

		public virtual void Deinitialize()
		{
			CorouselRenderableDelegate.Deinitialize();
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			downTime = Time.timeSinceLevelLoad;
			_clickPosition = eventData.position;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			GetTouchReleaseInformation(eventData);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			// Exit is handled like a release, so dragging off the tile also records release data.
			GetTouchReleaseInformation(eventData);
		}

		public void RemoveCanvasRenderersFromObject(GameObject obj)
		{
			CorouselRenderableDelegate.RemoveRenderersFromObject(obj);
		}

		public void AddCanvasRenderersFromObject(GameObject obj)
		{
			CorouselRenderableDelegate.AddRenderersFromObject(obj);
		}

		public bool Visible
		{
			get
			{
				return CorouselRenderableDelegate.Visible;
			}
			set
			{
				CorouselRenderableDelegate.Visible = value;
			}
		}
	}
}
