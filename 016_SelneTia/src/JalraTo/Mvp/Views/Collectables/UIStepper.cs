/*
 * Steps an integer down and up with a pair of buttons, keeping it within MinLimit and MaxLimit,
 * and shows "value/max" in a label. Every write to Value, whether from the buttons or from
 * outside, passes through the setter's clamp. It then refreshes the label and raises
 * OnValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    /// <summary>
    /// This class is used to help build a UICountStepper (2 buttons and a text with a fraction)
    /// </summary>
    public class UIStepper : MonoBehaviour
    {
        /// <summary>
        /// For a value of 3 with a maximum of 10 the label reads "3/10".
        /// </summary>
        const string _textFormat = "{0}/{1}";

        [Serializable]
        public class ValueChangedHandler : UnityEvent<int>
        {
        }

        [SerializeField]
        private int _minLimit;

        [SerializeField]
        private int _maxLimit = 10;

        [SerializeField]
        private bool _interactable = true;

        /// <summary>
        /// Not serialized, so it is reset by Awake rather than kept from the inspector.
        /// </summary>
        [NonSerialized]
        private int _value;

        [SerializeField]
        private Button _lowerButton;

        [SerializeField]
        private Button _raiseButton;

        /// <summary>
        /// Textfield where the value will be displayed
        /// </summary>
        [SerializeField]
        public Text Label;

        [SerializeField]
        public ValueChangedHandler OnValueChanged = new ValueChangedHandler();

        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // With limits 0 and 10, assigning 11 stores 10. A decrement at the minimum stays
                // at the minimum but still refreshes the label and fires the event.
                _value = Mathf.Clamp(value, MinLimit, MaxLimit);
                HandleValueChanged();
            }
        }

        public bool Interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                _interactable = value;
                UpdateInteractable();
            }
        }

        /// <summary>
        /// Changing a limit does not re-clamp the current value or refresh the label; the next
        /// Value write does both.
        /// </summary>
        public int MinLimit
        {
            get
            {
                return _minLimit;
            }
            set
            {
                _minLimit = value;
            }
        }

        public int MaxLimit
        {
            get
            {
                return _maxLimit;
            }
            set
            {
                _maxLimit = value;
            }
        }

        public Button LowerButton
        {
            get
            {
                return _lowerButton;
            }
        }

        public Button RaiseButton
        {
            get
            {
                return _raiseButton;
            }
        }

        void UpdateInteractable()
        {
            // Unity's null check skips any button left unassigned.
            if (_lowerButton)
            {
                _lowerButton.interactable = _interactable;
            }
            if (_raiseButton)
            {
                _raiseButton.interactable = _interactable;
            }
        }

        void Awake()
        {
            // Passes through the clamp, so with a minimum of 2 the stepper starts at 2, and the
            // label is written at once.
            Value = 0;

            _lowerButton.onClick.AddListener(Decrement);
            _raiseButton.onClick.AddListener(Increment);
        }

        /// <summary>
        /// In the editor this keeps the buttons' interactable state matching the inspector field.
        /// </summary>
        void OnValidate()
        {
            UpdateInteractable();
        }

        void Decrement()
        {
            // Reads the current value, subtracts one and writes it back through the clamping
            // setter.
            Value--;
        }

        void Increment()
        {
            Value++;
        }

        void HandleValueChanged()
        {
            Label.text = string.Format(_textFormat, _value, MaxLimit);
            OnValueChanged.Invoke(Value);
        }
    }
}
