/*
 * A Unity view behaviour lays a row of carousel slots along a curved path and scrolls them with
 * one scalar position. Each frame, Update rebuilds vertex caches if any slot or mediator is dirty,
 * moves the position by the current speed, maps each slot's running offset to a fraction of the
 * path and places the visible slots there, then places mediators and drives their looping audio.
 * Scroll input sets the speed, and FixedUpdate decays it. Show and Hide tween the position with
 * DOTween and flag an animation in progress while they run. CalculateOffsetLimit derives the
 * scroll range from the slot widths, and Start calls the subclass's Configure before the bounds,
 * projector and first placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SelneTia.CyleBex.Core.Logging;
using DG.Tweening;
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Geometry;
using SelneTia.JalraTo.Render;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Carousel.Generic
{
    /// <summary>
    /// Generic over the mediator, slot and tile types so that ModelData holds typed slot and
    /// mediator arrays, and the mediator type must accept the same slot and tile types.
    /// </summary>
    public abstract class ShowCaseBehaviour<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> : BasicViewBehaviour
        where CarouselSlotMediatorType : CarouselSlotMediator<CarouselSlotType, CaroselTileType>
        where CarouselSlotType : CarouselSlot<CaroselTileType> 
        where CaroselTileType : ICarouselTile
    {
        public const float MEDIATOR_AUDIO_FADE_DURATION = 1f;
        /// <summary>
        /// Set by CalculateOffsetLimit. While true, drag and scroll input are ignored and Show
        /// places the content without tweening.
        /// </summary>
        private bool _isContentFitInView = false;
        private bool _isDragging = false;
        /// <summary>
        /// Base value for the drag interpolation in the Position setter. SetInPosition resets it so
        /// the next lerp does not start from a stale value.
        /// </summary>
        private float _prevPosition = 0;
        
        [Tooltip("ShowCase Width")]
        public float Width = 40;
        [Tooltip("ShowCase Curve Depth")]
        public float Depth = 20;
        [Tooltip("Tile Height")]
        public float TileHeight = 10;
        [Tooltip("Slot Aspect Ratio (Width/Height)")]
        public float SlotAspectRatio = 1.0f / 2;

        [Tooltip("Distance between one tile and the next one")]
        public float TileDistance = 5;
        /// <summary>
        /// Added to the left of Minimum Position
        /// </summary>
        [Tooltip("First tile Offset from Left")]
        public float LeftBorderOffset = 0.7f;

        /// <summary>
        /// Added to the right of Max Position
        /// </summary>
        [Tooltip("Last Offset from Right")]
        public float RightBorderOffset = 0.7f;

        public float TileDepth = 3f;
        /// <summary>
        /// Used only by SetInStartPosition, when the content is wider than the view and no show
        /// animation is set.
        /// </summary>
        public bool ShowHalfTileIfDoesntFit = false;
        /// <summary>
        /// When true, Show and Activate recompute the scroll limits every time, not only on the
        /// first show.
        /// </summary>
        public bool RepopulateTiles = false;

        /// <summary>
        /// Tween time of the any tweens, that currently in progress.
        /// </summary>
        public float AnimationTweenTime = 2f;

        /// <summary>
        /// Tween delay time for the next same tween.
        /// </summary>
        public float AnimationTweenDelayTime = 0.0f;
        
        public Ease AnimationTweenEaseType = Ease.OutQuad;

        /// <summary>
        /// Both limits are overwritten by CalculateOffsetLimit. When the content fits, they are set
        /// equal.
        /// </summary>
        public float MinPosition = 0;
        public float MaxPosition = 0;

        public bool InterpolationPositionEnabled = false;
        public bool InterpolationTranslationEnabled = false;
        public float InterpolationPositionSpeed = 10;
        public float InterpolationTranslationSpeed = 4;
        /// <summary>
        /// Cleared by Activate(true) and by the end or kill of a Show tween. Picks between the two
        /// AutomaticShow mask checks.
        /// </summary>
        public bool FirstTime = true;

        /// <summary>
        /// This value determines the direction of tile movement.
        /// </summary>
        private float _direction = -1;

        /// <summary>
        /// Bit mask of CarouselAnimationTypes. It is read through the AutomaticShow and AnimationOn
        /// properties below.
        /// </summary>
        public ShowCaseAnimationMask AnimationMaskValue;

        [SerializeField]
        private float _elasticity = 0.1f;

        [SerializeField]
        private bool _inertia = true;

        /// <summary>
        /// Fraction of the speed kept per second of fixed time, applied in FixedUpdate as a power
        /// of the fixed step.
        /// </summary>
        [SerializeField]
        private float _decelerationRate = 0.135f;
        private bool _isInputEnabled = true;
        /// <summary>
        /// Starts true, so the Position setter neither clamps nor interpolates until a Show tween
        /// ends or Activate clears it with AutomaticShowFirstTime set.
        /// </summary>
        private bool _animationInProgress = true;
        private Bounds _bound;
        /// <summary>
        /// Position saved by GetHideAnimation so that Show(goToLastPosition: true) can tween back
        /// to it.
        /// </summary>
        private float _lastPosition;

        [SerializeField]
        private float _position;

        [SerializeField]
        private ShowCaseBehaviourMovementType _movementType;
        /// <summary>
        /// Starts Paused, so newly played mediator clips begin at volume 0 until
        /// RestoreMediatorAudio is called.
        /// </summary>
        private MediatorAudioState _audioState = MediatorAudioState.Paused;

        [SerializeField]
        private float _speed;
        /// <summary>
        /// One buffer that GetAudioStateForPoint fills for each mediator in turn. Its contents are
        /// only valid until the next mediator is checked.
        /// </summary>
        private readonly CarouselSlotAudioState _mediatorActionState = new CarouselSlotAudioState();
        /// <summary>
        /// Clip name mapped to the volume it should have when not paused. Pause, restore and stop
        /// read this map, and Add throws if a name is played twice without a Stop in between.
        /// </summary>
        private readonly Dictionary<string, float> _activeMediatorAudioVolumes = new Dictionary<string, float>();

        private Transform _transform;

        private Camera _mainCamera;

        private CarouselData<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> _modelData;

        private IPath _coordinateProjector;

        private float _slowSwipeSpeed = 10;
        private float _fastSwipeSpeed = 15;

        private bool _swipeSoundReadyToPlay = true;

        /// <summary>
        /// Scroll Sensibility 
        /// </summary>
        [Tooltip("Scroll Sensibility")]
        public float OffsetSensibility = 5;
        
        /// <summary>
        /// Slot width in path units before projection. With TileHeight 10 and ratio 0.5 it is 5.
        /// </summary>
        public float TileWidth
        {
            get
            {
                return TileHeight * SlotAspectRatio;
            }
        }

        public Bounds Bound
        {
            get { return _bound; }
        }

        public float Direction
        {
            get { return _direction; }
        }

        public float LastPosition
        {
            get { return _lastPosition; }
        }
        /// <summary>
        /// The scalar scroll offset. Tiles are laid out from Position multiplied by Direction, so a
        /// larger value moves the tiles toward negative X when Direction is -1.
        /// </summary>
        public float Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Clamping applies only in the remaining movement types, and only while input is
                // on and no tween runs. Show and Hide tweens therefore pass through unclamped.
                // With MinPosition 0 and the default offsets, the lower bound is -0.7.
                if (_movementType != ShowCaseBehaviourMovementType.Elastic && _movementType != ShowCaseBehaviourMovementType.Unclamped && InputEnabled && !_animationInProgress)
                {
                    float clippingMinValue = MinPosition - LeftBorderOffset;
                    float clippingMaxValue = MaxPosition + RightBorderOffset;

                    float newValue = Mathf.Clamp(value, clippingMinValue, clippingMaxValue);

                    value = newValue;
                }

                _prevPosition = _position;

                // While dragging with interpolation on, only part of the step is taken each frame.
                // At 60 fps and speed 10, the factor is about 0.16, so the position covers 16% of
                // the way.
                if (_isDragging && InputEnabled && !_animationInProgress && InterpolationPositionEnabled)
                {
                    _position = Mathf.Lerp(_prevPosition, value, Time.unscaledDeltaTime * InterpolationPositionSpeed);
                }
                else
                {
                    _position = value;
                }
            }
        }

        /// <summary>
        /// Compares against the clamped ends with a float tolerance, so an exact equality check is
        /// not needed after Mathf.Clamp.
        /// </summary>
        bool PositionIsAtEdge()
        {
            
            return Mathf.Approximately(Position, MinPosition - LeftBorderOffset) ||
                   Mathf.Approximately(Position, MaxPosition + RightBorderOffset);
        }

        public ShowCaseBehaviourMovementType MovementType
        {
            get { return _movementType; }
            set { _movementType = value; }
        }

        public float Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public float Elasticity
        {
            get { return _elasticity; }
            set { _elasticity = value; }
        }
        public bool Inertia
        {
            get { return _inertia; }
            set { _inertia = value; }
        }

        public float DecelerationRate
        {
            get { return _decelerationRate; }
            set { _decelerationRate = value; }
        }

        public bool InputEnabled
        {
            // All three flags must hold. The setter writes only the local flag, so reading
            // InputEnabled right after setting it true can still return false.
            get { return _isInputEnabled && this.UIEnabled.Value && ApplicationInputEnabled.Value; }
            set { _isInputEnabled = value; }
        }
        public bool AnimationInProgress
        {
            get { return _animationInProgress; }
            set { _animationInProgress = value; }
        }

        public bool AutomaticShowFirstTime
        {
            get { return (AnimationMaskValue.IsActive(CarouselAnimationTypes.AutomaticShowFirstTime)) && (FirstTime); }
        }

        public bool AutomaticShowNotFirstTime
        {
            get { return (AnimationMaskValue.IsActive(CarouselAnimationTypes.AutomaticShowNotFirstTime)) && (FirstTime == false); }
        }
        public bool AnimationOnHide
        {
            get { return AnimationMaskValue.IsActive(CarouselAnimationTypes.AnimationOnHide); }
        }
        public bool AnimationOnShow
        {
            get { return AnimationMaskValue.IsActive(CarouselAnimationTypes.AnimationOnShow); }
        }

        public float HalfWidth
        {
            get { return Width * 0.5f; }
        }
        public float HalfHeight
        {
            get { return TileHeight * 0.5f; }
        }
        public float HalfDepth
        {
            get { return Depth * 0.5f; }
        }
        /// <summary>
        /// The first access also calls UpdateBounds, so the bounds exist once any code asks for the
        /// transform.
        /// </summary>
        public Transform Transformation
        {
            get
            {
                if (_transform == null)
                {
                    _transform = GetComponent<Transform>();
                    UpdateBounds();
                }
                
                return _transform;
            }
        }
        public Camera MainCamera
        {
            get
            {
                if (_mainCamera == null)
                {
                    _mainCamera = UnityEngine.Camera.main;
                }
                
                return _mainCamera;
            }
        }
        public CarouselData<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> ModelData
        {
            get
            {
                if (_modelData == null)
                {
                    _modelData = new CarouselData<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>();
                }
                return _modelData;
            }
        }
        /// <summary>
        /// Looked up once on the same GameObject. It stays null if no component implements IPath,
        /// and calls through it then fail.
        /// </summary>
        public IPath CoordinateProjector
        {
            get
            {
                if (_coordinateProjector == null)
                {
                    _coordinateProjector = GetComponent(typeof(IPath)) as IPath;
                }
                return _coordinateProjector;
            }
        }

        /// <summary>
        /// Called only to carousel creation
        /// </summary>
        void Start()
        {
            // Input stays off from the start and is turned on only by Activate, Show or the
            // empty-content path of Show.
            DOTween.Init();
            InputEnabled = false;
            
            
            Configure();
            
            UpdateBounds();
            
            UpdateProjector();

            // The first layout runs before the position is moved off screen, so it uses the
            // serialized position.
            UpdateTiles();

            // Parks the content far outside the view. With Width 40 and Direction -1 this is 800,
            // and UpdateTiles then starts at -800, so every slot is hidden.
            _position = Width * 20 * -_direction;
            _isContentFitInView = false;

            // Overrides whatever movement type was serialized, so clamping is active from the
            // first frame.
            MovementType = ShowCaseBehaviourMovementType.Clamped;
        }

        void OnEnable()
        {
            // Marks every slot and mediator dirty so the next Update rebuilds the vertex cache
            // after the object is re-enabled.
            IsDirty = true;
        }
        
        void Update()
        {
            // The steps run in this order so the cache is rebuilt first, then the position moves,
            // and tiles and mediators are placed at this frame's position.
            CheckVertexCacheStatus();
            
            UpdatePhysic();
            
            UpdateTiles();

            UpdateMediators();
        }

        public abstract void Configure();

        private Sequence _tweenerSequence;

        /// <summary>
        /// Calls ActivateVisibility(true) on every slot and every mediator.
        /// </summary>
        private void ForceUpdateVisibility(bool value)
        {
            foreach (CarouselSlotType carouselSlot in ModelData.Slots)
            {
                carouselSlot.ActivateVisibility(true);
            }
            foreach (CarouselSlotMediatorType carouselSlot in ModelData.SlotMediators)
            {
                carouselSlot.ActivateVisibility(true);
            }
        }

        private void ForceUpdateVisibility()
        {
            foreach (CarouselSlotType carouselSlot in ModelData.Slots)
            {
                // The value is toggled twice and ends as it was, so any work done by the Visible
                // setter runs twice with no net change.
                carouselSlot.Visible = !carouselSlot.Visible;
                carouselSlot.Visible = !carouselSlot.Visible;
            }
        }
        
        void OnDestroy()
        {
            // Ends any running show or hide tween and stops every tracked mediator clip before the
            // object goes away.
            StopCurrentAnimation();
            StopMediatorAudio();
        }

        private void StopCurrentAnimation()
        {
            if (_tweenerSequence != null)
            {
                // Kill(true) completes the tween before killing it, so its callbacks can fire
                // here.
                _tweenerSequence.Kill(true);
            }
            // A fresh sequence is always created, because Show and Hide Append to it right after
            // this call.
            _tweenerSequence = DOTween.Sequence();
        }

        private Tweener GetHideAnimation()
        {
            _lastPosition = Position;
            // The hide target is half the width in the direction of travel. With Width 40 and
            // Direction -1 it is -20.
            return DOTween.To(() => Position, x => Position = x, Width * 0.5f * _direction, AnimationTweenTime).SetDelay(AnimationTweenDelayTime);
        }

        private Tweener GetShowAnimation(bool goToLastPosition = false)
        {
            float targetPosition = _lastPosition;

            if (!goToLastPosition)
            {
                // Without a saved position, the show ends at the left clamp bound. With
                // MinPosition 0 and offset 0.7 that is -0.7.
                targetPosition = MinPosition - LeftBorderOffset;
            }
            
            return DOTween.To(() => Position, x => Position = x, targetPosition, AnimationTweenTime).SetDelay(AnimationTweenDelayTime); 
        }

        /// <summary>
        /// Forces every slot visible before refreshing its status. Mediators are left alone.
        /// </summary>
        private void UpdateStatus()
        {
            var slots = ModelData.Slots;
            foreach (var slot in slots)
            {
                slot.Visible = true;
                slot.UpdateStatus();
            }
        }

        /// <summary>
        /// Switches the showcase on or off and, when on, refreshes every slot's status.
        /// </summary>
        public void UpdateStatus(bool isEnabled)
        {
            SetEnabled(isEnabled);
            if (isEnabled)
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// A showcase that is off is not shown and takes no input, e.g. while its tiles load.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            gameObject.SetActive(isEnabled);
        }

        /// <summary>
        /// Replaces the whole animation mask, one bit per CarouselAnimationTypes value.
        /// </summary>
        public void SetAnimation(int animationMask)
        {
            AnimationMaskValue.Value = animationMask;
        }
        /// <summary>
        /// Adds the projected widths and gaps of all slots, then either centres content that fits
        /// or sets a scroll range. Example with projection factor 1, TileWidth 5, TileDistance 5
        /// and three slots of TileWidth 1: slotsWidth is 15, the gaps add 10 and half the last slot
        /// adds 0.5, giving 25.5. This is at most (40 - 1.4) × 1.1 = 42.46, so the content fits.
        /// </summary>
        protected void CalculateOffsetLimit()
        {
            float projectedTileValue = GetProjectedValue(TileWidth);
            float distanceBetweeenSlots = GetProjectedValue(TileDistance);
            float size = 0;
            CarouselSlotType[] slots = ModelData.Slots;
            foreach (CarouselSlotType item in slots)
            {
                size += item.TileWidth;
            }
            float slotsWidth = size * projectedTileValue;
            float gapMetersBetweenSlots = 0;
            float firstSlotOffset = HalfWidth;

            float minMaxDistance = slotsWidth;
             

            // With no slots, only the empty content width is used, and the fit branch below takes
            // no first-slot width.
            if (slots.Length >= 1)
            {
                gapMetersBetweenSlots = (slots.Length - 1) * distanceBetweeenSlots;
                minMaxDistance += gapMetersBetweenSlots + slots[slots.Length - 1].TileWidth * 0.5f;
            }

            float contentLength = minMaxDistance;
            // The 1.1 factor lets content up to 10% wider than the inner view still count as
            // fitting.
            _isContentFitInView = (contentLength <= (Width - LeftBorderOffset - RightBorderOffset) * 1.1f);
            if (_isContentFitInView)
            {
                // Continuing the fit example, 25.5 + 7.5 - 0.5 = 32.5, so MinPosition and
                // MaxPosition both become 16.25 + 0.7 = 16.95.
                minMaxDistance += distanceBetweeenSlots * 1.5f - (slots.Length > 0 ? slots[0].TileWidth * 0.5f : 0f);
                MinPosition = MaxPosition = (minMaxDistance * 0.5f) + LeftBorderOffset;
            }
            else
            {
                // Ten such slots give 50 + 45 + 0.5 = 95.5, which does not fit. The result is
                // MinPosition 20 and MaxPosition 75.5.
                minMaxDistance -= firstSlotOffset;
                MinPosition = firstSlotOffset;
                MaxPosition = minMaxDistance;
            }
            SetInStartPosition();
        }
        /// <summary>
        /// Each slot, then each mediator, is deinitialized through the base carousel types.
        /// </summary>
        public virtual void Deinitialize()
        {
            foreach (CarouselSlot<CaroselTileType> carouselSlot in ModelData.Slots)
            {
                carouselSlot.Deinitialize();
            }
            foreach (CarouselSlotMediator<CarouselSlotType, CaroselTileType> carouselSlot in ModelData.SlotMediators)
            {
                carouselSlot.Deinitialize();
            }
        }
        /// <summary>
        /// Each slot and mediator is initialized and made visible. Slots are handled before
        /// mediators.
        /// </summary>
        public virtual void Initialize()
        {
            foreach (CarouselSlot<CaroselTileType> carouselSlot in ModelData.Slots)
            {
                carouselSlot.Initialize();
                carouselSlot.ActivateVisibility(true);
            }
            foreach (CarouselSlotMediator<CarouselSlotType, CaroselTileType> carouselSlot in ModelData.SlotMediators)
            {
                carouselSlot.Initialize();
                carouselSlot.ActivateVisibility(true);
            }
        }
        
        private bool _forceUpdateCache = false;
        /// <summary>
        /// The flag is consumed by the next CheckVertexCacheStatus, so it causes exactly one
        /// rebuild.
        /// </summary>
        public void SetForceUpdate()
        {
            _forceUpdateCache = true;
        }

        /// <summary>
        /// Reads true if any slot or mediator is dirty. Writing it sets the same flag on all of
        /// them.
        /// </summary>
        private bool IsDirty
        {
            get
            {
                var slots = ModelData.Slots;
                foreach (var slot in slots)
                {
                    if (slot.IsDirty)
                    {
                        return true;
                    }
                }
                foreach (var mediator in ModelData.SlotMediators)
                {
                    if (mediator.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                var slots = ModelData.Slots;
                foreach (var slot in slots)
                {
                    slot.IsDirty = value;
                }
                foreach (var mediator in ModelData.SlotMediators)
                {
                    mediator.IsDirty = value;
                }
            }
        }
        public void UpdateVertexCache()
        {
            ForceUpdateVisibility(true);
            // The canvas pass is skipped when no CanvasUpdater instance exists.
            if (CanvasUpdater.Instance != null)
            {
                CanvasUpdater.Instance.ForceUpdate(true);
            }
        }
        private void CheckVertexCacheStatus()
        {
            if (IsDirty || _forceUpdateCache)
            {
                UpdateVertexCache();
                _forceUpdateCache = false;
                // Both flags are cleared after the rebuild, so one dirty event leads to one
                // rebuild, not one per frame.
                IsDirty = false;
            }
        }
        /// <summary>
        /// A coroutine that spreads a full refresh over two end-of-frame waits. After each wait, a
        /// destroyed behaviour compares equal to null in Unity, so the coroutine stops.
        /// </summary>
        public IEnumerator ForceUpdate()
        {
            if (gameObject != null && gameObject.activeSelf)
            {
                //Kleine wachtijd voor update
                yield return new WaitForEndOfFrame();
                if (this == null) yield break;
                
                ForceUpdateVisibility();
                
                //Kleine wachtijd na update
                yield return new WaitForEndOfFrame();
                if (this == null) yield break;

                try
                {
                    UpdateTiles();
                    if (gameObject != null)
                    {
                        // Toggling the object off and on runs OnEnable again, which marks
                        // everything dirty for the next Update.
                        gameObject.SetActive(false);
                        gameObject.SetActive(true);
                    }
                    CanvasUpdater.Instance.ForceUpdate(false);
                }
                catch (Exception e)
                {
                    // Any exception from the final refresh is logged as a warning and does not
                    // reach the coroutine's runner.
                    Log.Warn(this, "ForceUpdate yeild encountered a null exception: " + e.Message);
                }
            }
        }
        
        public void ClearAll()
        {
            ModelData.ClearAll();
        }

        public void AddSlot(CarouselSlotType slot)
        {
            ModelData.Add(slot);
        }

        /// <summary>
        /// The mediator is given the start and end of the whole path, so CoordinateProjector must
        /// exist before mediators are added.
        /// </summary>
        public void AddMediator(CarouselSlotMediatorType mediator)
        {
            ModelData.Add(mediator);
            mediator.StartPathPoint = CoordinateProjector.GetPoint(0);
            mediator.EndPathPoint = CoordinateProjector.GetPoint(1);
        }
        
        public void SetInStartPosition()
        {
            // Leaves half of the first tile outside the view. With MinPosition 20, offset 0.7 and
            // a projected tile of 5, the position is 21.8.
            if (ShowHalfTileIfDoesntFit && !_isContentFitInView && !AnimationOnShow)
            {
                _position = MinPosition - LeftBorderOffset + GetProjectedValue(TileWidth) * 0.5f;
            }
            else if (_isContentFitInView || (AutomaticShowFirstTime && !AnimationOnShow))
            {
                _position = MinPosition - LeftBorderOffset;
            }
            else
            {
                 // Parks the content past the far end for a later show tween. With MaxPosition
                 // 75.5, Width 40 and Direction -1, the position is 115.5, and every slot is
                 // hidden.
                 _position = (MaxPosition + Width) * -_direction;
            }
        }
        
        /// <summary>
        /// Writes the field directly, so there is no clamping or interpolation. Resetting the
        /// previous value keeps a later drag lerp from jumping.
        /// </summary>
        public void SetInPosition(float position)
        {
            _position = position;
            _prevPosition = position;
        }

        private static void SafeCallback(Action callbackFunction)
        {
            if (callbackFunction != null)
            {
                callbackFunction();
            }
        }

        /// <summary>
        /// Reads _modelData directly, so a slot or mediator must have been added first. With no
        /// slots, input is enabled and the callback runs at once.
        /// </summary>
        public void Show(Action callbackFunction, bool force = false, bool goToLastPosition = false)
        {
            if (_modelData.Slots.Length == 0)
            {
                InputEnabled = true;
                AnimationInProgress = false;
                
                SafeCallback(callbackFunction);
                return;
            }
            
            if (RepopulateTiles || FirstTime)
            {
                CalculateOffsetLimit();
            }
            UpdateStatus();

            // Without a show animation, or when the content fits, the slots are activated in place
            // unless force is set.
            if (!AnimationOnShow || _isContentFitInView)
            {
                if (!force)
                {
                    Activate(true);
                    IsDirty = true;
                    SafeCallback(callbackFunction);
                    return;
                }
            }
            
            StopCurrentAnimation();
            // Input is turned off and the animation flag set before the tween, so the Position
            // setter does not clamp the tweened values.
            InputEnabled = false;
            AnimationInProgress = true;
            var tweener = GetShowAnimation(goToLastPosition);
            tweener.SetEase(AnimationTweenEaseType);
            _tweenerSequence.Append(tweener);
            tweener.OnComplete(() =>
            {
                FirstTime = false;
                InputEnabled = true;
                AnimationInProgress = false;
                IsDirty = true;


                SafeCallback(callbackFunction);
            }).OnKill(() =>
            {
                FirstTime = false;
                InputEnabled = true;
                AnimationInProgress = false;
                
                SafeCallback(callbackFunction);
            });
            _tweenerSequence.Play();
        }

        public void Hide(Action callbackFunction, bool force = false)
        {
            // With no slots, or with no hide animation and no force, the showcase only turns input
            // off.
            if (_modelData.Slots.Length == 0 || (!AnimationOnHide && !force))
            {
                Activate(false);
                SafeCallback(callbackFunction);
                return;
            }

            StopCurrentAnimation();
            AnimationInProgress = true;
            InputEnabled = false;
            // After the hide tween, input stays off. Only the animation flag is cleared.
            var tweener = GetHideAnimation().OnComplete(() =>
            {
                AnimationInProgress = false;
                
                
                SafeCallback(callbackFunction);
            }).OnKill(() =>
            {
                AnimationInProgress = false;

                SafeCallback(callbackFunction);
            });
            tweener.SetEase(AnimationTweenEaseType);
            _tweenerSequence.Append(tweener); 
            _tweenerSequence.Play();
        }

        public void Activate(bool value)
        {            
            if (value)
            {
                // An automatic first show counts as having no animation running, so input can be
                // enabled below.
                if (AutomaticShowFirstTime)
                {
                    AnimationInProgress = false;
                }

                if (RepopulateTiles || FirstTime)
                {
                    CalculateOffsetLimit();
                }
                UpdateStatus();
                // Cleared after the limits are computed, so later calls skip the recalculation
                // unless RepopulateTiles is set.
                FirstTime = false;
                if (!AnimationInProgress)
                {
                    InputEnabled = true;
                }
            }
            else
            {
                InputEnabled = false;
            }
        }

        public void UpdateBounds()
        {
            // Centred on the local origin, with the full width, tile height and curve depth as its
            // size.
            _bound = new Bounds(
                Vector3.zero,
                new Vector3(Width, TileHeight, Depth));
        }

        /// <summary>
        /// The path receives half-extents, so it spans from -HalfWidth to +HalfWidth.
        /// </summary>
        public void UpdateProjector()
        {
            CoordinateProjector.Width = HalfWidth;
            CoordinateProjector.Depth = HalfDepth;
        }

        /// <summary>
        /// Scales a length along the path into width units. With Width 40 and PathLenght 80, the
        /// factor is 0.5 and 5 becomes 2.5. It reads the field, so CoordinateProjector must have
        /// been accessed before, as UpdateProjector does in Start.
        /// </summary>
        public float GetProjectedValue(float tileW)
        {
            return tileW * (Width / _coordinateProjector.PathLenght);
        }
        
        public void OnStartDrag()
        {
            // When the content fits, the drag flag stays false, so inertia keeps acting.
            if (_isContentFitInView)
            {
                return;
            }

            _isDragging = true;
        }
        
        public void OnEndDrag()
        {
            if (_isContentFitInView)
            {
                return;
            }

            _isDragging = false;
        }
        
        public void OnScrollOffset(Vector2 offset)
        {
            if (!InputEnabled || _isContentFitInView)
            {
                return;
            }
            // The speed follows the horizontal offset scaled by sensitivity and direction. With
            // offset.x 2, sensitivity 5 and Direction -1, the speed is -10.
            _speed = offset.x * OffsetSensibility * _direction;

            // Goes through the Position setter, so clamping and drag interpolation apply.
            Position += _speed * Time.unscaledDeltaTime;
        }

        void FixedUpdate()
        {
            if (_inertia && !_isDragging)
            {
                // Decays by rate^dt per fixed step. At 0.135 and dt 0.02, each step keeps about
                // 96% of the speed, and after one second about 13.5% remains.
                _speed *= Mathf.Pow(_decelerationRate, Time.fixedDeltaTime);
            }
        }

        private void UpdatePhysic()
        {
            // With input off, or in Unclamped mode, the speed still decays but does not move the
            // content.
            if (!InputEnabled || _movementType == ShowCaseBehaviourMovementType.Unclamped)
            {
                return;
            }

            if (_inertia && !_isDragging)
            {
                float dt = Time.unscaledDeltaTime;
                // Inertia moves the content only while not dragging. During a drag, OnScrollOffset
                // moves it.
                Position += _speed * dt;
            }
        }

        /// <summary>
        /// Refreshes each slot's status without forcing it visible, unlike the private
        /// UpdateStatus.
        /// </summary>
        public void UpdateTilesStatus()
        {
            foreach (CarouselSlotType carouselSlot in ModelData.Slots)
            {
                carouselSlot.UpdateStatus();
            }
        }

        private void UpdateMediators()
        {
            var mediators = ModelData.SlotMediators;
            // A 90° turn about Y applied after the path rotation, the same turn used for the
            // tiles.
            Quaternion rotationNoise = Quaternion.Euler(new Vector3(0,90,0));
            Vector3 hVec = new Vector3(0,this.TileHeight*0.5f,0);
            
            for (int i = 0; i < mediators.Length; i++)
            {
                var mediator = mediators[i];
                Point point = null;
                if (mediator.Visible)
                {
                    // The mediator is placed at the middle of its own path, spanning its width
                    // multiplier times TileWidth plus one TileDistance on each side.
                    point = mediator.GetPoint(0.5f, this.Transformation, mediator.TileWidthMultiplicator * this.TileWidth + TileDistance*2.0f);
                    Vector3 position = point.Position + hVec;
                    Quaternion rotation = point.Rotation * rotationNoise;
                    
                    mediator.Visible = true;
                    this.MoveCarouselElement(mediator.Transform, position, rotation);
                    mediator.Update();
                }
                else
                {
                    mediator.Visible = false;
                }

                // Runs for hidden mediators too, with a null point, so their audio state can still
                // change.
                UpdateMediatorAudio(mediator, point);
            }
        }

        /// <summary>
        /// Works in local space. With interpolation on, each frame covers only unscaledDeltaTime ×
        /// speed of the remaining way, so elements ease toward their targets.
        /// </summary>
        private void MoveCarouselElement(Transform transform, Vector3 localPosition, Quaternion localRotation)
        {
            if(!InterpolationTranslationEnabled)
            {
                transform.localRotation = localRotation;
                transform.localPosition = localPosition;
            }
            else
            {
                transform.localRotation = Quaternion.Lerp(transform.localRotation, localRotation, Time.unscaledDeltaTime * InterpolationTranslationSpeed);
                transform.localPosition = Vector3.Lerp(transform.localPosition, localPosition, Time.unscaledDeltaTime * InterpolationTranslationSpeed);
            }
        }

        /// <summary>
        /// Walks the slots from Position × Direction. Each slot adds half its projected width to
        /// reach its centre, then the other half plus the gap to reach the next slot. Example with
        /// position 16.95, Direction -1 and projected width 5: the centres are -14.45, -4.45 and
        /// 5.55.
        /// </summary>
        private void UpdateTiles()
        {
            CarouselSlotType[] slots = ModelData.Slots;
            float prevTilePosition = Position * _direction;

            Vector3 hVec = new Vector3(0, this.TileHeight * 0.5f, 0);
            Quaternion rotationNoise = Quaternion.Euler(new Vector3(0,90,0));
            for (int i = 0; i < slots.Length; i++)
            {
                CarouselSlotType tile = slots[i];
                float width = this.TileWidth * tile.TileWidth;
                float projectedtileWidth = this.GetProjectedValue(width);

                prevTilePosition += projectedtileWidth * 0.5f;

                float tilePosition = prevTilePosition;
                bool visible = false;
                // Only centres inside the view get a path point. At -14.45 with Width 40, percentX
                // is (−14.45 + 20) / 40 ≈ 0.139.
                if (tilePosition >= -this.HalfWidth && tilePosition <= this.HalfWidth)
                {
                    float percentX = (tilePosition + this.HalfWidth) / this.Width;
                    Point point = CoordinateProjector.GetPoint(percentX);
                    tile.Point = point;
                    Vector3 position =  point.Position + hVec;
                    Quaternion rotation = point.Rotation * rotationNoise;
                   
                    this.MoveCarouselElement(tile.Transform, position, rotation);
                    tile.NoInterpolation = false;
                    visible = true;
                }
                else
                {
                    // Hidden slots keep their last Point and transform. NoInterpolation marks them
                    // so they are not eased in when they reappear.
                    tile.NoInterpolation = true;
                    visible = false;
                }
                tile.Visible = visible;

                // TileDistance is added without projection, unlike the slot width.
                prevTilePosition += (projectedtileWidth * 0.5f) + TileDistance;
            }
        }
        private void UpdateMediatorAudio(CarouselSlotMediatorType mediator, Point point)
        {
            // Returns false when the mediator has no audio action for this point.
            if (mediator.GetAudioStateForPoint(_mediatorActionState, point))
            {
                switch (_mediatorActionState.state)
                {
                    case CarouselSlotAudioState.State.None:
                        // Nothing to do
                        break;
                    case CarouselSlotAudioState.State.Play:
                        
                        // While paused, clips start silent, but the intended volume is still
                        // stored so a restore can bring it back.
                        float volume = _audioState == MediatorAudioState.Paused ? 0 : _mediatorActionState.volume;
                        PlayClip(_mediatorActionState.clipName, _mediatorActionState.duration, true, AudioGroups.Sounds, volume);
                        _activeMediatorAudioVolumes.Add(_mediatorActionState.clipName, _mediatorActionState.volume);
                        break;
                    case CarouselSlotAudioState.State.Stop:
                        StopClip(_mediatorActionState.clipName, _mediatorActionState.duration);
                        _activeMediatorAudioVolumes.Remove(_mediatorActionState.clipName);
                        break;
                    case CarouselSlotAudioState.State.Fade:
                        if (_audioState == MediatorAudioState.Playing)
                        {
                            FadeVolumeOnClipTo(_mediatorActionState.clipName, _mediatorActionState.duration, _mediatorActionState.volume);
                        }
                        else if (_audioState == MediatorAudioState.Fading)
                        {
                            // During a restore fade, the target volume is scaled by the elapsed
                            // fraction. The state switches to Playing once the fraction reaches 1.
                            float fadePercentage = GetFadePercentage();
                            FadeVolumeOnClipTo(_mediatorActionState.clipName, _mediatorActionState.duration, Mathf.Lerp(0, _mediatorActionState.volume, fadePercentage));
                            if (fadePercentage == 1)
                            {
                                _audioState = MediatorAudioState.Playing;
                            }
                        }
                        // The intended volume is recorded in every audio state, including Paused,
                        // where no fade call is made.
                        _activeMediatorAudioVolumes[_mediatorActionState.clipName] = _mediatorActionState.volume;
                        break;
                    default:
                        throw new Exception("Unhandled CarouselSLotAudioActionArgs value: " + _mediatorActionState.state);
                }
            }
        }

        private float GetFadePercentage()
        {
            // Uses scaled game time, unlike the unscaled time used for movement. Started at 10
            // with duration 2, it gives 0.5 at 11.
            return Mathf.Clamp01((Time.time - _fadeRestoreStartTime) / _fadeRestoreDuration);
        }

        /// <summary>
        /// Acts only when paused. A faded restore only arms the ramp, and the volumes change as
        /// Fade actions arrive in UpdateMediatorAudio.
        /// </summary>
        public void RestoreMediatorAudio(bool asFade, float fadeDuration = 2)
        {
            if (_audioState == MediatorAudioState.Paused)
            {
                if (asFade)
                {
                    _fadeRestoreDuration = fadeDuration;
                    _fadeRestoreStartTime = Time.time;
                    _audioState = MediatorAudioState.Fading;
                }
                else
                {
                    _audioState = MediatorAudioState.Playing;
                    foreach (KeyValuePair<string, float> kvp in _activeMediatorAudioVolumes)
                    {
                        // An instant restore replays each tracked clip and then sets its stored
                        // volume directly on the returned source.
                        var source = PlayClip(kvp.Key, 1f, true, AudioGroups.Sounds, 1f);
                        source.volume = kvp.Value;
                    }
                }
            }
        }

        private float _fadeRestoreStartTime;
        private float _fadeRestoreDuration;



        /// <summary>
        /// Fades every tracked clip to silence but keeps the map, so RestoreMediatorAudio can
        /// replay them at their stored volumes.
        /// </summary>
        public void PauseMediatorAudio(float pauseDuration)
        {
            if(_audioState != MediatorAudioState.Paused)
            {
                _audioState = MediatorAudioState.Paused;
                foreach (KeyValuePair<string, float> kvp in _activeMediatorAudioVolumes)
                {
                    FadeVolumeOnClipTo(kvp.Key, pauseDuration, 0);
                }
            }
        }

        /// <summary>
        /// Stops every tracked clip with no fade and empties the map, so nothing can be restored
        /// afterwards.
        /// </summary>
        private void StopMediatorAudio()
        {
            foreach (KeyValuePair<string, float> kvp in _activeMediatorAudioVolumes)
            {
                StopClip(kvp.Key, 0f);
            }
            _activeMediatorAudioVolumes.Clear();
        }

        private enum MediatorAudioState
        {
            Playing,
            Paused,
            Fading,
        }
    }
}
