/*
 * Extends the standard Button so that color-tint transitions fade every Graphic under the parent
 * of targetGraphic, not only targetGraphic itself. DoStateTransition dispatches on the transition
 * mode. ColorTint picks the state's color from the colors block and cross-fades each cached
 * Graphic. SpriteSwap falls back to the base Button, and None does nothing. Animation or any other
 * mode throws NotSupportedException. The Graphic list is gathered on first use and then reused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Libraries.UIExtensions
{
    public class UIMultiTargetButton : Button
    {
        private Graphic[] _graphics;

        /// <summary>
        /// Filled on first read and never refreshed, so Graphics added later are not faded. It
        /// holds Graphics on the parent itself and on its descendants that are active at that
        /// moment.
        /// </summary>
        protected Graphic[] Graphics
        {
            get
            {
                if (_graphics == null)
                {
                    _graphics = targetGraphic.transform.parent.GetComponentsInChildren<Graphic>();
                }
                return _graphics;
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            // While inactive in the hierarchy nothing is applied, including the base SpriteSwap
            // path.
            if (gameObject.activeInHierarchy == false)
                return;

            switch (transition)
            {
                case Transition.None:
                    NoneDoStateTransition(state, instant);
                    break;
                case Transition.ColorTint:
                    ColorDoStateTransition(state, instant);
                    break;
                case Transition.SpriteSwap:
                    SwapDoStateTransition(state, instant);
                    break;
                case Transition.Animation:
                    AnimationDoStateTransition(state, instant);
                    break;
                default:
                    DefaultDoStateTransition(state, instant);
                    break;
            }
        }

        private void NoneDoStateTransition(SelectionState state, bool instant)
        {
        }

        private void ColorDoStateTransition(SelectionState state, bool instant)
        {
            // This null check also protects Graphics, whose first read dereferences
            // targetGraphic's transform.
            if (targetGraphic != null)
            {
                Color targetColor = DetermineColor(state);
                ColorTween(targetColor * colors.colorMultiplier, instant);
            }
        }

        private Color DetermineColor(SelectionState state)
        {
            switch (state)
            {
                case SelectionState.Normal:
                    return colors.normalColor;

                case SelectionState.Highlighted:
                    return colors.highlightedColor;

                case SelectionState.Pressed:
                    return colors.pressedColor;

                case SelectionState.Disabled:
                    return colors.disabledColor;

                default:
                    return Color.black;
            }
        }

        private void ColorTween(Color targetColor, bool immediate)
        {
            foreach (var graphic in Graphics)
            {
                // A duration of 0 makes the change immediate; the tween ignores time scale and
                // also fades alpha.
                graphic.CrossFadeColor(targetColor, (immediate ? 0 : colors.fadeDuration), true, true);
            }
        }



        private void SwapDoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);
        }

        private void AnimationDoStateTransition(SelectionState state, bool instant)
        {
            throw  new NotSupportedException();
        }

        private void DefaultDoStateTransition(SelectionState state, bool instant)
        {
            throw new NotSupportedException();
        }
    }
}
