/*
 * Drives a reward wheel: it builds one segment per value, spins the wheel with DOTween and lands
 * on the segment whose multiplied value is nearest a requested amount. Initialise or SetValues
 * must run before a spin because they set the per-segment angle; segments appear only after the
 * segment asset has loaded. SpinToValue starts one-second linear full turns that repeat until
 * StopSpinning clears the spin flag, and then a seven-second ease-out tween ends on the target
 * angle. Each rotation update recomputes the current segment index, which Update uses to tick the
 * ticker while slowing. Completion fires OnSpinStopped, blinks the landed segment and fires
 * OnSpinComplete after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Utility.Timer;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Components
{
    public class WheelComponent : MonoBehaviour
    {
        public RectTransform Wheel;

        public WheelTicker _ticker;
        public Action OnSpinStart;
        public Action OnSpinStopped;
        public Action OnSpinComplete;

        /// <summary>
        /// Added to 0.1 to give the delay of 1.3 between the wheel stopping and OnSpinComplete.
        /// </summary>
        private const float _preSpinCompleteOffset = 1.2f;

        [SerializeField]
        private RectTransform _segmentsContainer;

        /// <summary>
        /// All these lists are indexed by segment; _values are shown on segments, while
        /// _valuesMultiplied are matched against spin targets.
        /// </summary>
        private IList<long> _values;
        private IList<bool> _valueIsVault;
        private IList<long> _valuesMultiplied;
        private List<SegmentType> _segmentColors;

        private int _currentIndex;
        private float _initialRotation;
        private float _segmentRotationIncrement;
        /// <summary>
        /// Index seen in the last Update while slowing; a change from it moves the ticker once.
        /// </summary>
        private int _previousIndex = -1;

        private List<WheelSegment> _segments = new List<WheelSegment>();

        /// <summary>
        /// Checked at the end of each full turn, so after StopSpinning the final tween starts only
        /// at the next turn boundary.
        /// </summary>
        private bool _shouldSpin = true;

        public bool IsSpinning { get; private set; }

        public bool IsSlowing { get; private set; }

        private const float RotationTime = 1.0f;

        private void Awake()
        {
            // Every tween starts from this angle, and target angles are measured from it.
            _initialRotation = Wheel.rotation.eulerAngles.z;
            OnSpinStart += OnSpinStartHandler;
        }

        private void Start()
        {
            _previousIndex = _currentIndex;
        }

        private void Update()
        {
            // The ticker moves per segment only during the final deceleration; during the fast
            // turns it stays as OnSpinStart left it.
            if (IsSpinning && IsSlowing)
            {
                if (_currentIndex != _previousIndex)
                {
                    _ticker.MoveTicker(false);
                }

                _previousIndex = _currentIndex;
            }
        }

        private void OnDestroy()
        {
            OnSpinStart -= OnSpinStartHandler;
        }

        public void ReverseSpinTicker()
        {
            _ticker.ReverseTicker();
        }

        private void OnSpinStartHandler()
        {
            _ticker.MoveTicker(true);        
        }

        public void ApplyMultiplierToSegments(float multiplierEffect)
        {
            for (int i = 0; i < _segments.Count(); i++)
            {
                _segments[i].ApplyMultiplier(multiplierEffect);
            }
        }

        public void SpinToValue(long value)
        {
            if (!IsSpinning)
            {
                IsSpinning = true;
                int index = GetSegmentIndex(value);

                // With 8 values each segment is 45 degrees, so index 3 gives initial plus 135
                // before SpinWheel wraps it.
                float endRotation = _initialRotation + Mathf.Abs(-_segmentRotationIncrement * index);
                if (OnSpinStart != null)
                {
                    OnSpinStart();
                }

                SpinWheel(endRotation);
            }
            else
            {
                Log.Warn(this, "Could not spin wheel: wheel is already spinning.");
            }
        }

        public void StopSpinning()
        {
            _shouldSpin = false;
        }

        private int GetSegmentIndex(long coinAmount)
        {
            // An exact match wins; otherwise the value with the smallest absolute difference is
            // chosen, the first one on ties. For example, values 100, 500 and 1000 with amount 700
            // pick index 1 (difference 200 against 300). An empty list returns -1.
            int I = _valuesMultiplied.IndexOf(coinAmount);
            if (I >= 0)
            {
                return I;
            }

            long leastDiff = long.MaxValue;
            for (int i = 0; i < _valuesMultiplied.Count; i++)
            {
                long diff = System.Math.Abs(_valuesMultiplied[i] - coinAmount);
                if (diff < leastDiff)
                {
                    leastDiff = diff;
                    I = i;
                }
            }

            return I;
        }

        private void SpinWheel(float endRotation)
        {
            if (_shouldSpin)
            {
                // Each fast pass tweens one full turn downward from the initial angle in one
                // second and then calls SpinWheel again.
                Tweener tweener = DOTween.To(
                    SetRotation,
                    _initialRotation,
                    _initialRotation - 360,
                    RotationTime).
                    OnComplete(() =>
                    {
                        SpinWheel(endRotation);
                    }
                    
                );

                tweener.SetEase(Ease.Linear);

            }
            else
            {
                // Both angles are wrapped into 0 to 360, and the loop then lowers the end until it
                // is at or below wrappedInitial - 360. For example, initial 0 and end 135 give
                // -225 and then -585, so the final tween covers between one and two turns.
                float wrappedInitial = Wrap(_initialRotation, 0, 360);
                endRotation = Wrap(endRotation, 0, 360);

                // Ensure we only spin once.
                do
                {
                    endRotation -= 360;
                } while (endRotation > (wrappedInitial - 360));

                IsSlowing = true;

                // The ease-out quartic over seven seconds slows the wheel onto the target, and
                // SpinComplete runs at the end.
                Tweener tweener = DOTween.To(
                    SetRotation,
                    _initialRotation,
                    endRotation,
                    RotationTime * 7)
                    .OnComplete(SpinComplete);

                tweener.SetEase(Ease.OutQuart);
            }
        }

        private void SpinComplete()
        {
            IsSpinning = false;
            IsSlowing = false;

            if (OnSpinStopped != null)
            {
                OnSpinStopped();
            }
            // The blink and the delayed callback happen only when OnSpinComplete has a subscriber;
            // the segment check covers segments that have not loaded yet.
            if (OnSpinComplete != null)
            {
                if (_segments.Count() > 0)
                {
                    _segments[_currentIndex].BlinkSelectedSegment();
                }
                this.SetTimeout(
                    () =>
                    {
                        OnSpinComplete();
                    },
                    _preSpinCompleteOffset + 0.1f);
            }
        }

        private void SetRotation(float angle)
        {
            // Wrapping keeps the large negative tween values within a valid Euler z, and the x and
            // y angles are kept as they are.
            angle = Wrap(angle, 0, 360);
            Wheel.rotation = Quaternion.Euler(new Vector3(
                Wheel.rotation.eulerAngles.x,
                Wheel.rotation.eulerAngles.y,
                angle));

            UpdateCurrentIndex();
        }

        private void UpdateCurrentIndex()
        {
            float z = Wheel.rotation.eulerAngles.z;
            // The half-segment offset centres each index on its segment. For example, with 8
            // segments and z = 100: (100 - 22.5) / 45 = 1.72, which floors to 1 and becomes 2
            // after the +1. A z above 337.5 gives 8, which wraps to 0.
            z = (z - _segmentRotationIncrement * 0.5f) / _segmentRotationIncrement;

            var index = Mathf.FloorToInt(z);
            index += 1;
            _currentIndex = index;

            if (_currentIndex >= _values.Count())
            {
                _currentIndex -= _values.Count();
            }
        }

        /// <summary>
        /// With 0 and 360 as bounds, -30 becomes 330, -400 becomes -40 and then 320, and 400
        /// becomes 40; exactly 0 or 360 is kept, since both bounds count as inside.
        /// </summary>
        private static float Wrap(float value, float minimum, float maximum)
        {
            // Wrap around if less than the minimum
            while (value < minimum)
            {
                var difference = Mathf.Abs(minimum - value);
                value = maximum - difference;
            }

            // Wrap around if greater than the maximum
            while (value > maximum)
            {
                var difference = Mathf.Abs(value - maximum);
                value = minimum + difference;
            }

            return value;
        }

        public void Initialise(AssetModel assetModel, IList<long> values, IList<long> valuesMultiplied, IList<bool> valueIsVault, List<SegmentType> segmentColors)
        {
            _values = values;
            _valuesMultiplied = valuesMultiplied;
            _valueIsVault = valueIsVault;
            // Segment width in degrees; an empty list gives infinity, because float division by
            // zero does not throw.
            _segmentRotationIncrement = 360f / _values.Count;
            _segmentColors = segmentColors;

            // Segments are created only when the asset promise resolves; a failure is logged and
            // leaves the wheel without segments.
            LoadSegment(assetModel).
                Then(
                slotObject =>
                {
                    CreateSegments((GameObject)slotObject);
                }).
                Fail(
                ex =>
                {
                    Log.Error(this, "Could not create the wheel: LoadSegment Fail.");
                });
        }

        /// <summary>
        /// Both lists get the same values and no segments are rebuilt, so existing segment objects
        /// keep their earlier values.
        /// </summary>
        public void SetValues(IList<long> values)
        {
            _values = values;
            _valuesMultiplied = values;
            _segmentRotationIncrement = 360f / _values.Count;
        }

        private SelneTia.CyleBex.Core.Promises.IPromise<UnityEngine.Object> LoadSegment(AssetModel assetModel)
        {
            return assetModel.LoadAsset<UnityEngine.Object>("ui/wheelsegment");
        }

        /// <summary>
        /// Segment i is placed at -i times the width, for example 0, -45, -90 with 8 values; the
        /// colour and vault lists must be at least as long as _values.
        /// </summary>
        private void CreateSegments(UnityEngine.GameObject segmentPrefab)
        {
            _segments.Clear();
            float rotation = 0f;
            for (int i = 0; i < _values.Count; i++)
            {
                var segmentObject = UnityEngine.Object.Instantiate(segmentPrefab);
                segmentObject.name = "Segment_" + i;
                var segment = segmentObject.GetComponent<WheelSegment>();
                segment.SetParent(_segmentsContainer);
                segment.SetRotation(rotation);
                segment.SetSegmentType(_segmentColors[i]);
                segment.Initialise(_valueIsVault[i], _values[i], _valuesMultiplied[i]);
                rotation -= _segmentRotationIncrement;

                _segments.Add(segment);
            }
        }
    }
}
