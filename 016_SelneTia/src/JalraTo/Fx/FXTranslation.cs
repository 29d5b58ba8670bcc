/*
 * Moves a UI element from its starting position toward a target RectTransform along a normalized
 * 0–1 timeline, driving its scale, an extra upward offset and its image color from animation
 * curves. A play call captures the start position once, then starts UnlockAnimation through the
 * shared CoroutineScheduler in its LobbyGroup, handing it OnStartAnim.Invoke and OnFXComplete as
 * well. Each frame the routine advances _frame by deltaTime divided by the length and applies that
 * frame in TranslateToTargetAnimation. Disabling puts scale and position back to their captured
 * values, and destroying stops any running routine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Fx
{
    public class FXTranslation : MonoBehaviour
    {
        /// <summary>
        /// Chooses how the reveal curve value is written to the image color; see
        /// TranslateToTargetAnimation.
        /// </summary>
        private enum ColorAnimationType
        {
            RGB,
            RGBA,
            ALPHA
        }

        [Header("Animation Curves")][Space]
        [SerializeField]
        private AnimationCurve _unlockedSizeAnimation;
        [FormerlySerializedAs("revealEffectAnimation")][SerializeField]
        private AnimationCurve _revealEffectAnimation;
        [SerializeField]
        private ColorAnimationType _colorAnimationType;
        [SerializeField]
        private AnimationCurve _verticalDisplacementAnimation;
        [SerializeField]
        private bool _debugTriggerUnlocked;
        [SerializeField]
        private bool _PlayOnEnable;
        [SerializeField]
        private float _DelayStartTime;
        [SerializeField]
        private bool _isLocalPosition;

        [Header("Component References")][Space]
        [FormerlySerializedAs("_ItemFXImage")]
        [SerializeField]
        private Image _FXImage;
        [FormerlySerializedAs("FXRectranform")]
        [SerializeField]
        private RectTransform _FXRectTransform;
        [FormerlySerializedAs("TargetFXRectransform")]
        [SerializeField]
        private RectTransform _targetFXRectTransform;

        [Header("Animation Lenght in seconds")]
        [FormerlySerializedAs("animationLengthInSeconds")]
        [SerializeField]
        private float _animationLengthInSeconds = 1.0f;

        [Space]
        [Header("Animation Events")]
        [FormerlySerializedAs("_OnStartAnim")]
        public UnityEvent OnStartAnim;

        [FormerlySerializedAs("_OnFinishAnim")]
        public UnityEvent OnFinishAnim;

        /// <summary>
        /// _frame holds the normalized progress; it is set back to 0 when a run ends or a running
        /// one is restarted.
        /// </summary>
        [Header("Current frame(Normalized)")][Space]
        [SerializeField]
        private float _frame;
        /// <summary>
        /// Set to Vector3.one in Initialize rather than read from the transform, so every scale
        /// curve value is an absolute scale.
        /// </summary>
        private Vector3 _initialItemScale;
        private Vector3 _initialPosition;
        private Action _onComplete;
        [SerializeField]
        private bool _loops;
        private IEnumerator _animationUpdateRoutine;
        [SerializeField]
        private bool _zMovementLocked = true;
        private bool _isInitialized;

        private RectTransform FxRectTransform
        {
            get { return _FXRectTransform; }
        }

        private Vector3 FxPosition
        {
            // _isLocalPosition picks local or world space for every read and write of the moving
            // element, so start, target and result all stay in one space.
            get { return _isLocalPosition ? FxRectTransform.localPosition : FxRectTransform.position; }
            set
            {
                if (_isLocalPosition)
                {
                    FxRectTransform.localPosition = value;
                }
                else
                {
                    FxRectTransform.position = value;
                }
            }
        }

        private Vector3 TargetPosition
        {
            get
            {
                // The target is read again on every frame, so a target that moves during the
                // animation is followed.
                var target = _isLocalPosition ? _targetFXRectTransform.localPosition : _targetFXRectTransform.position;
                if (_zMovementLocked)
                {
                    // With z locked, the target takes the start depth, so the element moves only
                    // in x and y.
                    target.z = _initialPosition.z;
                }
                return target;
            }
        }

        public RectTransform TargetFxRectTransform
        {
            set { _targetFXRectTransform = value; }
        }

        public bool Loops
        {
            get { return _loops; }
            set { _loops = value; }
        }

        public float AnimationLengthInSeconds
        {
            get { return _animationLengthInSeconds; }
            set { _animationLengthInSeconds = value; }
        }

        private void OnEnable()
        {
            if (_PlayOnEnable)
            {
                PlayTranslationAnimation(null);
            }
        }

        private void OnDisable()
        {
            // Before the first play _initialPosition has never been captured, so restoring here
            // would snap the element to the zero vector.
            if (!_isInitialized)
            {
                return;
            }
            FxRectTransform.localScale = _initialItemScale;
            FxPosition = _initialPosition;
        }

        private void OnDestroy()
        {
            if (_animationUpdateRoutine != null)
            {
                // The routine runs through the shared scheduler, so it is stopped here explicitly
                // and the handle dropped.
                CoroutineScheduler.Instance.StopCoroutine(_animationUpdateRoutine, CoroutineScheduler.CoroutineGroupType.LobbyGroup);
                _animationUpdateRoutine = null;
            }
        }

        private void Initialize()
        {
            // Runs once: the start position is captured on the first play only, so later plays
            // begin from that same point unless SetInitialPositionFromTransform replaces it.
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;
            _initialItemScale = Vector3.one;
            _initialPosition = FxPosition;
        }

        public void PlayTranslationAnimation(Action onComplete)
        {
            _debugTriggerUnlocked = false;
            // Replaces any callback stored by an earlier call; passing null clears it.
            _onComplete = onComplete;
            Initialize();
            StartAnimationUpdate();
        }

        /// <summary>
        /// Unlike the overload above, this one leaves _onComplete as set by an earlier call.
        /// </summary>
        public void PlayTranslationAnimation()
        {
            _debugTriggerUnlocked = false;
            Initialize();
            StartAnimationUpdate();
        }

        private void StartAnimationUpdate()
        {
            // Restarting stops the running routine and resets progress so the new run starts at
            // frame 0; when nothing runs, _frame is already 0 from the previous run's end.
            if (_animationUpdateRoutine != null)
            {
                CoroutineScheduler.Instance.StopCoroutine(_animationUpdateRoutine, CoroutineScheduler.CoroutineGroupType.LobbyGroup);
                _frame = 0;
            }
            _animationUpdateRoutine = CoroutineScheduler.Instance.RunCoroutine(UnlockAnimation(), CoroutineScheduler.CoroutineGroupType.LobbyGroup, OnStartAnim.Invoke, OnFXComplete);
        }

        private void OnFXComplete()
        {
            // The callback given to the play call runs before the serialized OnFinishAnim
            // listeners.
            if (_onComplete != null)
            {
                _onComplete.Call();
            }
            OnFinishAnim.Invoke();
        }

        private IEnumerator UnlockAnimation()
        {
            // The start delay uses real time and ignores Time.timeScale, while progress below uses
            // the scaled Time.deltaTime.
            yield return new WaitForSecondsRealtime(_DelayStartTime);

            var skippedYield = false;
            while (_frame <= 1.0f)
            {
                // The first pass skips the wait, so frame one is applied straight after the delay.
                if (skippedYield)
                {
                    yield return new WaitForEndOfFrame();
                }

                // Stops the run if the moving element, target or image has been destroyed.
                if (!IsValid)
                {
                    break;
                }
                skippedYield = true;
                // Example: with a length of 2 s and a deltaTime of 0.016 s, _frame grows by 0.008
                // per frame, about 125 frames per run.
                _frame += Time.deltaTime / _animationLengthInSeconds;
                TranslateToTargetAnimation(_frame);

                // When looping, 1.004 wraps to 0.004, so _frame never passes 1 and the loop runs
                // until stopped or invalid; otherwise the run ends once _frame passes 1.
                if (_loops && _frame >= 1.0f)
                {
                    _frame %= 1f;
                }
            }
            _frame = 0;
        }

        private bool IsValid
        {
            get { return FxRectTransform != null && _targetFXRectTransform != null && _FXImage != null; }
        }

        private void TranslateToTargetAnimation(float normalizedTime)
        {
            // Curves are read at a time clamped to 0–1, so a last frame slightly past 1 gives
            // their end values.
            var scaleIntensity = _unlockedSizeAnimation.Evaluate(Mathf.Clamp01(normalizedTime));
            var alphaIntensity = _revealEffectAnimation.Evaluate(Mathf.Clamp01(normalizedTime));
            var displacementIntensity = Vector3.up * _verticalDisplacementAnimation.Evaluate(Mathf.Clamp01(normalizedTime));

            // Apply Values
            FxRectTransform.localScale = _initialItemScale * scaleIntensity;
            // Vector3.Lerp clamps its t; the displacement is added on the target side, so its
            // effect grows with time: a curve value of 20 at t = 0.5 puts the element at the
            // midpoint plus 10 up.
            FxPosition = Vector3.Lerp(_initialPosition, TargetPosition + displacementIntensity, normalizedTime);

            Vector4 colorValue;
            if (_colorAnimationType == ColorAnimationType.RGB)
            {
                // RGB writes the curve value as an equal grey level with full alpha, RGBA writes
                // it to all four channels, and ALPHA keeps the image's current RGB and sets only
                // alpha.
                colorValue = new Vector4(alphaIntensity, alphaIntensity, alphaIntensity, 1.0f);
            }
            else if (_colorAnimationType == ColorAnimationType.RGBA)
            {
                colorValue = new Vector4(alphaIntensity, alphaIntensity, alphaIntensity, alphaIntensity);
            }
            else
            {
                colorValue = new Vector4(_FXImage.color.r, _FXImage.color.g, _FXImage.color.b, alphaIntensity);
            }
            _FXImage.color = colorValue;
        }

        public void SetInitialPositionFromTransform(Transform matchTransform, Canvas parentCanvas)
        {
            // Maps a world position into the canvas through the main camera; z is then zeroed.
            var initPosition = UIUtils.WorldToUISpace(parentCanvas, matchTransform.position, Camera.main);
            initPosition.z = 0f;
            FxRectTransform.localPosition = initPosition;
            // The position is read back through FxPosition so the saved start matches the local or
            // world mode in use.
            _initialPosition = FxPosition;
        }
    }
}
