/*
 * Replaces a Button's built-in colour transition with direct tinting of the Image on the same
 * object on pointer down and up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Core
{
    public class PointerEventColorTint : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private ColorBlock _colorBlock;
        private Button _button;
        private Image _image;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _image = GetComponent<Image>();
            // The serialized block is overwritten with the button's own colours, and its
            // transition is turned off so it does not tint as well.
            _colorBlock = _button.colors;
            _button.transition = Selectable.Transition.None;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_button.interactable)
                _image.color = _colorBlock.pressedColor;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Resets to the normal colour even when the button is not interactable.
            _image.color = _colorBlock.normalColor;
        }
    }
}
