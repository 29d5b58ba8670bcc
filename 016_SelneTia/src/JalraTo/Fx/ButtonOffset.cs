/*
 * UI component that shifts a set of RectTransforms by a fixed offset while a button is held,
 * giving a pressed look. A pointer down on an interactable button saves each object's anchored
 * position and applies the offset. Leaving the button while held restores the positions and coming
 * back reapplies the offset. Pointer up restores them and ends the press. The saved arrays are
 * shared by all four handlers, so offsetting and reverting depend on an earlier save.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Fx
{
    public class ButtonOffset : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Button button;
        public RectTransform[] objectsToOffset;
        /// <summary>
        /// Added to each saved anchored position; the default moves the objects 10 units down.
        /// </summary>
        public Vector2 offset = new Vector2(0, -10);

        private bool _isPressed;
        private RectTransform[] _offsetObjects;
        private Vector2[] _originalPositions;

        public void OnPointerDown()
        {
            if (!button.IsInteractable())
                return;

            // Positions are saved only at the start of a press, so a repeated down while already
            // pressed does not record offset positions as the originals.
            if (!_isPressed)
            {
                SaveObjectPositions();
                _isPressed = true;
            }

            OffsetObjectPositions();
        }

        public void OnPointerUp()
        {
            if (_isPressed)
            {
                RevertObjectPositions();
                _isPressed = false;
            }
        }

        /// <summary>
        /// An enter with no active press does nothing, so hovering alone never moves the objects.
        /// </summary>
        public void OnPointerEnter()
        {
            if (_isPressed)
            {
                OffsetObjectPositions();
            }
        }

        public void OnPointerExit()
        {
            if (_isPressed)
            {
                RevertObjectPositions();
            }
        }

        private void SaveObjectPositions()
        {
            _offsetObjects = new RectTransform[objectsToOffset.Length];
            _originalPositions = new Vector2[objectsToOffset.Length];

            // A null entry leaves default slots in both arrays, and the offset and revert loops
            // skip it.
            for (int i = 0; i < objectsToOffset.Length; i++)
            {
                if (objectsToOffset[i] != null)
                {
                    _offsetObjects[i] = objectsToOffset[i];
                    _originalPositions[i] = objectsToOffset[i].anchoredPosition;
                }
            }
        }

        private void OffsetObjectPositions()
        {
            for (int i = 0; i < objectsToOffset.Length; i++)
            {
                if (objectsToOffset[i] != null)
                {
                    _offsetObjects[i].anchoredPosition = _originalPositions[i] + offset;
                }
            }
        }

        private void RevertObjectPositions()
        {
            for (int i = 0; i < _offsetObjects.Length; i++)
            {
                if (objectsToOffset[i] != null)
                {
                    _offsetObjects[i].anchoredPosition = _originalPositions[i];
                }
            }
        }


        #region IPointerDownHandler Members

        /// <summary>
        /// Each interface handler ignores the event data and forwards to the matching parameterless
        /// method, which can also be called directly.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerDown();
        }

        #endregion

        #region IPointerUpHandler Members

        public void OnPointerUp(PointerEventData eventData)
        {
            OnPointerUp();
        }

        #endregion

        #region IPointerEnterHandler Members

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnPointerEnter();
        }

        #endregion

        #region IPointerExitHandler Members

        public void OnPointerExit(PointerEventData eventData)
        {
            OnPointerExit();
        }

        #endregion
    }
}
