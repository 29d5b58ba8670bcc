/*
 * Swaps the Image's sprite to the Button's pressed sprite on pointer down. On pointer up it
 * restores the sprite the Image had at Awake, and the button's own transition is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Core
{
    public class PointerEventSpriteSwap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private Sprite _spriteNormal;
        private SpriteState _spriteState;
        private Button _button;
        private Image _image;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _spriteNormal = _image.sprite;
            _button = GetComponent<Button>();
            _spriteState = _button.spriteState;
            _button.transition = Selectable.Transition.None;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only an interactable button shows the pressed sprite, but release always restores
            // the original one.
            if (_button.interactable)
                _image.sprite = _spriteState.pressedSprite;
        }

        public void OnPointerUp(PointerEventData eventData)
        { 
            _image.sprite = _spriteNormal;
        }
    }
}
