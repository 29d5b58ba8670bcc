/*
 * Abstract base that groups an ordered run of carousel slots and derives one placement from them.
 * Its geometry comes from interpolating between the first and last slot's path points, or from
 * projecting past whichever end is still visible. Renderable state such as the GameObject,
 * transform, visibility and dirty flag goes through a lazily created CorouselRenderableDelegate.
 * Adding or removing a slot calls the subclass's Update, and losing the last slot destroys the
 * GameObject. It also turns a path point into play, stop or fade requests for a positional sound
 * clip that subclasses supply.
 */
using SelneTia.JalraTo.Carousel.Audio.Generic;
using SelneTia.JalraTo.Geometry;
using System.Collections.Generic;
using UnityEngine;
using SelneTia.JalraTo.Carousel.Audio;
using System;

namespace SelneTia.JalraTo.Carousel.Generic
{
	using CorouselRenderableDelegate = global::CorouselRenderableDelegate;

	public abstract class CarouselSlotMediator<CarouselSlotType, CaroselTileType> : ICarouselRenderableComponent
		where CarouselSlotType : CarouselSlot<CaroselTileType>
		where CaroselTileType : ICarouselTile
	{
		private CorouselRenderableDelegate _corouselRenderableDelegate;

		protected List<CarouselSlotType> _slots = new List<CarouselSlotType>();

		private GameObject _gameObject;

		public Point StartPathPoint;

		public Point EndPathPoint;

		protected Transform _showCaseTransform;

		/// <summary>
		/// Remembers between calls to GetAudioStateForPoint whether playback was requested; it
		/// decides between Play, Fade and Stop.
		/// </summary>
		public bool _isPlayingAudio;

		public abstract void Update();

		protected abstract bool HasVolumeDataForType(out IBaseCarouselSlotVolumeData volumeData);

		private CorouselRenderableDelegate CorouselRenderableDelegate
		{
			get
			{
				if (_corouselRenderableDelegate == null)
				{
					_corouselRenderableDelegate = new CorouselRenderableDelegate();
				}
				return _corouselRenderableDelegate;
			}
		}

		public bool IsDirty
		{
			get { return CorouselRenderableDelegate.IsDirty; }
			set { CorouselRenderableDelegate.IsDirty = value; }
		}

		public float TileWidthMultiplicator
		{
			get
			{
				if (_slots[0] != null)
				{
					return _slots[0].TileWidth;
				}
				return 1f;
			}
		}

		public float TileHeightMultiplicator
		{
			get
			{
				if (_slots[0] != null)
				{
					return _slots[0].TileHeight;
				}
				return 1f;
			}
		}

		public GameObject GameObject
		{
			get { return CorouselRenderableDelegate.GameObject; }
			set { CorouselRenderableDelegate.GameObject = value; }
		}

		public void ActivateVisibility(bool value)
		{
			CorouselRenderableDelegate.ActivateVisibility(value);
		}

		public RectTransform Transform
		{
			get { return CorouselRenderableDelegate.Transform; }
		}

		public Transform ShowCaseTransform
		{
			get
			{
				return _showCaseTransform;
			}
			set
			{
				_showCaseTransform = value;
			}
		}

		public bool Visible
		{
			get
			{
				bool result = false;
				// True when any slot is visible; with no slots it is false.
				for (int i = 0; i < _slots.Count; i++)
				{
					if (i == 0)
					{
						result = _slots[i].Visible;
					}
					else
					{
						result |= _slots[i].Visible;
					}
				}
				return result;
			}
			set
			{
				SetVisible(value);
			}
		}

		/// <summary>
		/// The visibility last set; subclasses read it before calling the base to tell a change
		/// from a repeat.
		/// </summary>
		protected bool _isVisible;

		public virtual void SetVisible(bool value)
		{
			_isVisible = value;
			CorouselRenderableDelegate.Visible = value;
		}

		public void Deinitialize()
		{
			CorouselRenderableDelegate.Deinitialize();
		}

		public void Initialize()
		{
			CorouselRenderableDelegate.Initialize();
		}

		public float GetPerc(float range)
		{
			var first = _slots[0];
			var last = _slots[_slots.Count - 1];

			// Gives -1 when either end slot has no point or is hidden. Otherwise it gives the path
			// percentage at range between the ends: ends at 0.2 and 0.6 with range 0.5 give 0.4.
			if (first.Point != null && last.Point != null && first.Visible && last.Visible)
			{
				return Mathf.Lerp(first.Point.Perc, last.Point.Perc, range);
			}
			else
			{
				return -1;
			}
		}

		public Point GetPoint(float range, Transform carouselTransform, float slotWidth)
		{
			var position = Vector3.zero;

			var rotation = Quaternion.identity;
			var perc = 0.0f;

			CarouselSlotType first = _slots[0];
			CarouselSlotType last = _slots[_slots.Count - 1];

			// There are three cases. If both end points are set and visible, the result
			// interpolates between them. If the points are set but not both visible, it projects
			// from one end. If the points are not set, it falls back to the slots' transforms with
			// perc 0.
			if (first.Point != null && last.Point != null)
			{
				if (first.Visible && last.Visible)
				{
					position = Vector3.Lerp(first.Point.Position, last.Point.Position, range);
					rotation = Quaternion.Slerp(first.Point.Rotation, last.Point.Rotation, range);
					perc = Mathf.Lerp(first.Point.Perc, last.Point.Perc, range);
				}
				else
				{
					// When the first slot is visible, the projection runs forward from it by
					// slotWidth. Otherwise, including when neither end is visible, it runs
					// backward from the last slot's point, hence the negated width.
					if (first.Visible)
					{
						return GetPointFromProjection(range, first.Point, EndPathPoint, carouselTransform, slotWidth);
					}
					else
					{
						return GetPointFromProjection(range, last.Point, StartPathPoint, carouselTransform, -slotWidth);
					}
				}
			}
			else
			{
				position = Vector3.Lerp(first.Transform.position, last.Transform.position, range);
				rotation = Quaternion.Slerp(first.Transform.rotation, last.Transform.rotation, range);
				perc = 0;
			}
			var result = new Point(position, rotation, perc);
			return result;
		}

		public bool GetClosestConvergedPoint(ref Vector3 convergedPoint, Transform localTransform)
		{
			CarouselSlotType first = _slots[0];
			CarouselSlotType last = _slots[_slots.Count - 1];

			if (first.Point != null && last.Point != null && first.Visible && last.Visible)
			{
				// Both points are moved into world space through localTransform before
				// ClosestPositionOnDirection is called. convergedPoint is only written by that
				// call, and false is returned when either end lacks a point or is hidden.
				return first.Point.LocalToGlobal(localTransform).ClosestPositionOnDirection(last.Point.LocalToGlobal(localTransform), ref convergedPoint);
			}
			return false;
		}

		public int SlotsCount
		{
			get { return _slots.Count; }
		}

		public CarouselSlotType GetSlot(int index)
		{
			return _slots[index];
		}

		/// <summary>
		/// As GetClosestConvergedPoint above, between the slots at startSlot and endSlot instead of
		/// the first and last.
		/// </summary>
		public bool GetClosestConvergedPoint(ref Vector3 convergedPoint, int startSlot, int endSlot, Transform localTransform)
		{
			CarouselSlotType first = _slots[startSlot];
			CarouselSlotType last = _slots[endSlot];

			if (first.Point != null && last.Point != null && first.Visible && last.Visible)
			{
				return first.Point.LocalToGlobal(localTransform).ClosestPositionOnDirection(last.Point.LocalToGlobal(localTransform), ref convergedPoint);
			}
			return false;
		}

		/// <summary>
		/// The point halfway between two slots' world positions, where their tiles meet.
		/// </summary>
		public Vector3 GetSlotMediatorPoint(CarouselSlotType slotA, CarouselSlotType slotB)
		{
			return Vector3.Lerp(slotA.Transform.position, slotB.Transform.position, 0.5f);
		}

		private Point GetPointFromProjection(float range, Point pointA, Point pointB, Transform carouselTransform, float slotWidth)
		{
			var last = _slots[_slots.Count - 1];
			var globalPointCenter = pointA.LocalToGlobal(carouselTransform);
			var globalPointEndPath = pointB.LocalToGlobal(carouselTransform);

			var globalPosStart = globalPointCenter.Position;
			// Moves from the visible point along its forward axis; the sign of slotWidth picks the
			// direction and its size the distance. With forward (0,0,1), the start at the origin
			// and slotWidth 10, range 0.5 lands at (0,0,5); slotWidth -10 lands at (0,0,-5),
			// facing backward.
			var globalPosEndSlideEffect = globalPosStart + globalPointCenter.Forward * slotWidth;
			var globalDirectionNormal = globalPointCenter.Forward * Mathf.Sign(slotWidth);

			var globalVector = globalPosEndSlideEffect - globalPosStart;
			Vector3 projectionVector = Vector3.Project(globalVector, globalDirectionNormal);
			Vector3 globalPosEnd = globalPosStart + globalDirectionNormal * projectionVector.magnitude;
			Vector3 globalPosition = Vector3.Lerp(globalPosStart, globalPosEnd, range);
			Quaternion globalRotation = Quaternion.LookRotation(globalDirectionNormal);
			// The percentage is copied from the last slot's point, not interpolated.
			float globalPerc = last.Point.Perc;
			var globalPoint = new Point(globalPosition, globalRotation, globalPerc);

			return globalPoint.GlobalToLocal(carouselTransform);
		}

		public void AddSlot(CarouselSlotType slot)
		{
			// Duplicates are ignored, and Update runs only when a slot was actually added.
			if (!this._slots.Contains(slot))
			{
				this._slots.Add(slot);
				Update();
			}
		}

		public bool Contains(CarouselSlotType[] slots)
		{
			// An order-independent set match: the counts must agree and every held slot must
			// appear in the array.
			if (this._slots.Count == slots.Length)
			{
				foreach (var slot in this._slots)
				{
					if (Array.IndexOf(slots, slot) < 0)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public void RemoveSlot(CarouselSlotType slot)
		{
			if (this._slots.Contains(slot))
			{
				this._slots.Remove(slot);
				// Losing the last slot destroys the mediator's GameObject instead of calling
				// Update.
				if (this._slots.Count == 0)
				{
					if (GameObject != null)
					{
						UnityEngine.Object.Destroy(GameObject);
					}
				}
				else
				{
					Update();
				}
			}
		}

		public bool HasPositionalSound(out IBaseCarouselSlotVolumeData volumeData)
		{
			// Needs volume data from the subclass and a non-empty clip. The base clip is empty, so
			// sound stays off unless PositionalSoundClip is overridden.
			return HasVolumeDataForType(out volumeData) && !string.IsNullOrEmpty(PositionalSoundClip);
		}

		public virtual string PositionalSoundClip
		{
			get
			{
				return string.Empty;
			}
		}

		public bool GetAudioStateForPoint(CarouselSlotAudioState audioActionArguments, Point point)
		{
			IBaseCarouselSlotVolumeData volumeData;
			if (HasPositionalSound(out volumeData) && Transform != null)
			{
				// Perc outside 0..1 counts as off-screen. A null point is not counted as
				// off-screen, but it still stops playback in the first branch.
				bool pointIsOutsideofScreen = point != null && (point.Perc < 0 || point.Perc > 1);
				if (_isPlayingAudio && (point == null || pointIsOutsideofScreen))
				{
					_isPlayingAudio = false;
					audioActionArguments.state = CarouselSlotAudioState.State.Stop;
					audioActionArguments.clipName = PositionalSoundClip;
					audioActionArguments.duration = 0;
				}
				else if (_isPlayingAudio != (Visible && point != null && !pointIsOutsideofScreen))
				{
					// The wanted state is visible with an on-screen point, and reaching here means
					// it differs from the current one, so playback starts or stops. For example,
					// Perc 0.5 on a visible mediator that is not playing gives Play.
					_isPlayingAudio = Visible && point != null && !pointIsOutsideofScreen;
					if (_isPlayingAudio)
					{
						audioActionArguments.state = CarouselSlotAudioState.State.Play;
						audioActionArguments.clipName = PositionalSoundClip;
						audioActionArguments.volume = CalculateVolumeForPercentage(volumeData, point.Perc);
						audioActionArguments.duration = 0;
					}
					else
					{
						audioActionArguments.state = CarouselSlotAudioState.State.Stop;
						audioActionArguments.clipName = PositionalSoundClip;
						audioActionArguments.duration = 0;
					}
				}
				else if (_isPlayingAudio)
				{
					// When playback is already running and still wanted, a Fade request carries
					// the new volume for the current position.
					audioActionArguments.state = CarouselSlotAudioState.State.Fade;
					audioActionArguments.clipName = PositionalSoundClip;
					audioActionArguments.volume = CalculateVolumeForPercentage(volumeData, point.Perc);
					audioActionArguments.duration = 0;
				}
				else
				{
					audioActionArguments.state = CarouselSlotAudioState.State.None;
					return false;
				}

				return true;
			}
			audioActionArguments.state = CarouselSlotAudioState.State.None;
			return false;
		}

		private float CalculateVolumeForPercentage(IBaseCarouselSlotVolumeData volumeData, float percentage)
		{
			// The curve maps the percentage to a blend factor between the two range ends; a range
			// of 0.2 to 1 with the curve giving 0.5 yields 0.6.
			return Mathf.Lerp(volumeData.VolumeRange[0], volumeData.VolumeRange[1], volumeData.VolumeCurve.Evaluate(percentage));
		}
	}
}
