/*
 * Animates one float property of an Image's material by writing the fractional part of a growing
 * value, so each whole unit of the value is one sweep from 0 to 1. The value grows by deltaTime ×
 * _speedBlink each frame. A positive _blinkAmount stops the effect after that many sweeps, and a
 * positive _blinkInterval pauses between sweeps. Stopping goes through IsPlaying, which resets the
 * value to 0 and disables the component.
 */
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Utilities;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Fx
{
    /// <summary>
    /// An FX for altering a material in a graphic variables over time.
    /// </summary>
    /// <remarks>
    /// Unity's 'RawImage' and 'Image' class' don't reliably allow materials to be supplied via the inspector.
    /// As a result, usage requires the user to supply a new material instance via a Monobehaviour Awake.
    /// </remarks>
    [RequireComponent(typeof(Image))]
    public class UIAnimateMaterialBlink : MonoBehaviour
    {
        [SerializeField]
        private float _value;
		[SerializeField]
        private float _blinkAmount;
		[SerializeField]
        private float _blinkInterval;
        [FormerlySerializedAs("floatname")]
        [SerializeField]
        private string _floatName = "_ShinePos";
        [SerializeField]
        private float _speedBlink = 1.0f;
		[SerializeField]
		[FormerlySerializedAs("isMaterialInstance")]
        private bool _isMaterialInstance;
        [SerializeField]
        private bool _isPlaying = true;

        private Material _mat;

        private float _lastValue;
        private float _intervalTimer;
        private bool _isInitiailized;
        private Image _image;

        private Image Image
        {
            get { return _image != null ? _image : _image = GetComponent<Image>(); }
        }

        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                // A change resets the value to 0 and pushes it to the material, then matches
                // enabled so Update stops running while stopped.
                if (value != _isPlaying)
                {
                    _isPlaying = value;
                    ResetFX();
                    if (value != enabled)
                    {
                        enabled = value;
                    }
                }
            }
        }

        private void Awake()
        {
            Initialize();
            UpdateMaterial();
        }

        private void ResetFX()
        {
            _value = 0;
            _lastValue = _value;
            UpdateMaterial();
        }

        /// <summary>
        /// A zero or negative _blinkAmount means the effect loops forever.
        /// </summary>
        private bool IsLooping => 0 >= _blinkAmount;
        private bool HasLoopsRemaining => _value < _blinkAmount;

        private bool IsInInterval => 0 < _intervalTimer;
        /// <summary>
        /// True when the whole part rises between frames, for example from 0.98 to 1.03, which
        /// marks the end of a sweep.
        /// </summary>
        private bool IsWrapping(float newValue) => Mathf.FloorToInt(_lastValue) < Mathf.FloorToInt(newValue);
        private bool HasInterval => 0 < _blinkInterval;

        public float BlinkAmount
        {
            get { return this._blinkAmount; }
            set { this._blinkAmount = value; }
        }

        public float BlinkInterval
        {
            get { return this._blinkInterval; }
            set { this._blinkInterval = value; }
        }

        private void Update()
        {
            if (!this.IsPlaying)
            {
                return;
            }

            UpdateFX();
        }

        private void UpdateFX()
        {
            var nextValue = _value + Time.deltaTime * _speedBlink;

            if (HasInterval)
            {
                // While the pause runs, the value is frozen, so the material keeps its last
                // fraction.
                if (IsInInterval)
                {
                    _intervalTimer -= Time.deltaTime;
                    if (_intervalTimer <= 0.0f)
                    {
                        // Update this value while in interval!
                        _lastValue = _value;
                    }
                    return;
                }
                else if (IsWrapping(nextValue))
                {
                    // On a wrap the material is first set to the whole number, which is fraction
                    // 0, and then the code falls through to nextValue: speed 1, value 0.98 and
                    // deltaTime 0.05 give 1.03, so the material ends the frame at 0.03 and holds
                    // it through the pause.
                    RestartIntervalTimer();
                    var previousValue = Mathf.FloorToInt(nextValue);
                    _value = previousValue;
                    UpdateMaterial();
                }
            }
            _value = nextValue;
                
            // The check uses the new value: with _blinkAmount 3, reaching 3.01 fails
            // HasLoopsRemaining and stops playback, which resets the value to 0.
            if (IsLooping || HasLoopsRemaining)
            {
                UpdateMaterial();
            }
            else
            {
                this.IsPlaying = false;
            }

            _lastValue = _value;
        }

        private void UpdateMaterial()
        {
            // Only the fractional part is sent, which keeps the property in [0, 1) for
            // non-negative values.
            _mat.SetFloat(_floatName, _value % 1);
        }

        private void RestartIntervalTimer()
        {
            _intervalTimer = this._blinkInterval;
        }

        private void Initialize()
        {
            if (this._isInitiailized)
            {
                return;
            }

            this._isInitiailized = true;

            this._mat = this.Image.material;

            if (this._mat == null)
            {
                IsPlaying = false;
                return;
            }

            // In this mode the material is replaced by Clone()'s result and assigned back to the
            // Image, and OnDestroy destroys it only in this mode.
            if (this._isMaterialInstance)
            {
                this._mat = this._mat.Clone();
                this.Image.material = this._mat;
            }
        }

        private void OnDestroy()
        {
            if (_isMaterialInstance && _mat != null)
                Destroy(_mat);
        }
    }
}
