/*
 * Drives one slice of a segment wheel: it holds the slice's value and its multiplied value, shows
 * a shortened text form of either or a jackpot label, colours the slice by segment type, and sets
 * its rotation and parent. Awake caches the RectTransform, which SetSegmentType, SetRotation and
 * SetParent rely on. After SetSegmentType a highlight overlay sits on the slice with alpha 0;
 * QuickHighLight shows or hides it, and BlinkSelectedSegment plays an animator flash.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Components
{
    /// <summary>
    /// A single segment of a <see cref="SegmentWheel"/>.
    /// </summary>
    [RequireComponent(typeof (RectTransform))]
    public class WheelSegment : MonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Image _gradientImage;
        [SerializeField]
        private Image _selectedImage;
        [SerializeField]
        private Sprite _segmentSmallSprite;
        [SerializeField]
        private Sprite _segmentSmallGradientSprite;
        [SerializeField]
        private Sprite _segmentSelectedSprite;
        [SerializeField]
        private Text _textField;
        [SerializeField]
        private Transform _jackpotText;

        [SerializeField]
        private Animator _segmentanimator;

        [SerializeField]
        private List<Color> _segmentColours;

        [SerializeField]
        private List<Color> _segmentHighlightColours;

        private Color _colour;
        private Color _highlightColour;

        public float WorldRotationAngle { get { return transform.rotation.eulerAngles.z; } }
        public float LocalRotationAngle { get; private set; }

        public SegmentType Type { get; private set; }

        public long Value { get; private set; }

        public long ValueMultiplied { get; private set; }
        
        private RectTransform _rectTransform;


        private bool _isJackpot;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Sets the value and the display value of the segment.
        /// </summary>
        /// <param name="value">True value</param>
        /// <param name="valueMultiplied">Multiplied value</param>
        public void Initialise(bool isJackpot, long value, long valueMultiplied)
        {
            _isJackpot = isJackpot;
            Value = value;
            ValueMultiplied = valueMultiplied;

            // A jackpot segment hides its number and shows the jackpot label instead; the
            // non-jackpot branch only writes the text.
            if (_isJackpot)
            {
                _textField.gameObject.SetActive(false);
                _jackpotText.gameObject.SetActive(true);
            }
            else
            {
                _textField.text = ConvertValueToDisplay(Value);
            }
        }

        /// <summary>
        /// Values under 1,000 are shown whole (950 gives "950"), values up to 999,999 in thousands
        /// with K, and larger values in millions with M; for example 1,500 gives "1.5K" and
        /// 2,500,000 gives "2.5M".
        /// </summary>
        private string ConvertValueToDisplay(long value)
        {
            if (value < 1000)
            {
                return value.ToString("n0");
            }
            if (value < 1000000)
            {
                return FormatToPrecision(value, 1000, "K");
            }

            return FormatToPrecision(value, 1000000, "M");
        }

        private string FormatToPrecision(long value, long precision, string suffix)
        {
            // Whole units are used once the quotient reaches 10 or the division is exact, and
            // integer division truncates: 12,345 gives "12K" and 2,000 gives "2K". Otherwise one
            // decimal place is shown.
            if ((value/precision >= 10) || (value%precision == 0))
            {
                return (value/precision).ToString("n0") + suffix;
            }

            var fVal = (float) value/(float) precision;
            return fVal.ToString("n1") + suffix;
        }

        /// <summary>
        /// Updates the displayed value, interpolating between the value and the multiplied value.
        /// Jackpot segments are left unchanged.
        /// </summary>
        /// <param name="multiplierEffect">A value between 0 (no multiplier) and 1 (full multiplier).</param>
        public void ApplyMultiplier(float multiplierEffect)
        {
            if (_isJackpot)
            {
                return;
            }

            long startValue = Value;
            long endValue = ValueMultiplied; 
            // Linear interpolation, truncated to long: Value 100, ValueMultiplied 300 and an
            // effect of 0.5 give 200, shown as "200".
            long displayVal = (long)((multiplierEffect * (endValue - startValue)) + startValue);

            _textField.text = ConvertValueToDisplay(displayVal);
        }


        public void SetSegmentType(SegmentType segmentType)
        {
            Type = segmentType;

            _rectTransform.localScale = Vector3.one;

            // The enum's integer value indexes both colour lists, so each list needs an entry for
            // every SegmentType in use.
            _colour = _segmentColours[(int) segmentType];
            _image.color = _colour;
            _image.sprite = _segmentSmallSprite;

            _highlightColour = _segmentHighlightColours[(int)segmentType];
            _gradientImage.color = _highlightColour;
            _gradientImage.sprite = _segmentSmallGradientSprite;

            // Lerp with t = 1 returns white, so the selected overlay is white and starts fully
            // transparent until QuickHighLight raises its alpha.
            var colorAlias = Color.Lerp(_colour, new Color(1f, 1f, 1f), 1f);
            colorAlias.a = 0f;
            _selectedImage.color = colorAlias;
            _selectedImage.sprite = _segmentSelectedSprite;
        }

        public void QuickHighLight(bool highlightOn)
        {
            Color imageColour = _selectedImage.color;

            if (highlightOn)
            {
                imageColour.a = 1;
                _selectedImage.color = imageColour;
            }
            else
            {
                imageColour.a = 0;
                _selectedImage.color = imageColour;
            }
        }

        public void BlinkSelectedSegment()
        {
           // Restarts the Flash state on layer 0 from its beginning, even if it is already
           // playing.
           _segmentanimator.Play("Flash", 0, 0f);
        }


        /// <summary>
        /// Changes only the overlay's alpha and keeps its colour.
        /// </summary>
        private void UpdatedSelectImageAlpha(float alpha)
        {
            Color imageColour = _selectedImage.color;
            imageColour.a = alpha;
            _selectedImage.color = imageColour;
        }

        public void SetRotation(float angle)
        {
            // The requested angle is stored here because WorldRotationAngle reads the transform
            // instead, and that value includes the parents' rotation.
            LocalRotationAngle = angle;
            _rectTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, LocalRotationAngle));
        }

        public void SetParent(RectTransform parent)
        {
            // SetParent keeps the world pose by default, so the local position and scale are reset
            // afterwards to centre the segment at unit scale in its new parent.
            _rectTransform.SetParent(parent);
            _rectTransform.localPosition = Vector3.zero;
            _rectTransform.localScale = Vector3.one;
        }

    }
}
