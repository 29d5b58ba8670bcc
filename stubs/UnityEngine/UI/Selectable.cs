// Stands in for UnityEngine.UI.Selectable with ColorBlock and SpriteState: an interactable UI element that applies its state's colour or sprite to its target graphic.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                var block = new ColorBlock();
                block.normalColor = new Color(1f, 1f, 1f, 1f);
                block.highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
                block.pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f);
                block.disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f);
                block.colorMultiplier = 1f;
                block.fadeDuration = 0.1f;
                return block;
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }

        [SerializeField]
        private Transition m_Transition = Transition.ColorTint;

        [SerializeField]
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        [SerializeField]
        private SpriteState m_SpriteState;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private Graphic m_TargetGraphic;

        private bool _isPointerInside;
        private bool _isPointerDown;

        public Transition transition
        {
            get { return m_Transition; }
            set
            {
                m_Transition = value;
                OnSetProperty();
            }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set
            {
                m_Colors = value;
                OnSetProperty();
            }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set
            {
                m_SpriteState = value;
                OnSetProperty();
            }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set
            {
                m_TargetGraphic = value;
                OnSetProperty();
            }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                OnSetProperty();
            }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                {
                    return SelectionState.Disabled;
                }
                if (_isPointerDown)
                {
                    return SelectionState.Pressed;
                }
                return _isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        /// <summary>
        /// Only the interactable flag counts here. Unity also returns false when a parent
        /// CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            DoStateTransition(currentSelectionState, true);
        }

        private void OnSetProperty()
        {
            DoStateTransition(currentSelectionState, true);
        }

        /// <summary>
        /// Applies the state's colour or sprite to the target graphic at once; no tween or animation
        /// runs.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            // An Animation transition does nothing in this stub, whereas Unity sets the matching
            // animator trigger.
            if (m_Transition == Transition.ColorTint && m_TargetGraphic != null)
            {
                Color tint;
                switch (state)
                {
                    case SelectionState.Highlighted:
                        tint = m_Colors.highlightedColor;
                        break;
                    case SelectionState.Pressed:
                        tint = m_Colors.pressedColor;
                        break;
                    case SelectionState.Disabled:
                        tint = m_Colors.disabledColor;
                        break;
                    default:
                        tint = m_Colors.normalColor;
                        break;
                }
                // The fade time is always zero here, ignoring both instant and fadeDuration. Unity
                // fades over fadeDuration when instant is false.
                m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, 0f, true, true);
            }
            else if (m_Transition == Transition.SpriteSwap && image != null)
            {
                Sprite swap = null;
                switch (state)
                {
                    case SelectionState.Highlighted:
                        swap = m_SpriteState.highlightedSprite;
                        break;
                    case SelectionState.Pressed:
                        swap = m_SpriteState.pressedSprite;
                        break;
                    case SelectionState.Disabled:
                        swap = m_SpriteState.disabledSprite;
                        break;
                }
                image.overrideSprite = swap;
            }
        }

        /// <summary>
        /// Unlike this stub, Unity also makes the object the EventSystem's current selection on
        /// press when it is interactable and navigable.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _isPointerDown = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _isPointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            _isPointerInside = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            _isPointerInside = false;
            DoStateTransition(currentSelectionState, false);
        }
    }
}
