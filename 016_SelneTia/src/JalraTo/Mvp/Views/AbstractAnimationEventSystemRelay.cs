/*
 * Forwards animation event callbacks to another IAnimationCallbackReceiver on a parent or child,
 * chosen by the serialized direction, and looks the target up again on every call.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
    using System;
    using UnityEngine;

    [DisallowMultipleComponent]
    public abstract class AbstractAnimationEventSystemRelay<TTriggers>:
        MonoBehaviour, IAnimationCallbackReceiver<TTriggers>
        where TTriggers: struct, IFormattable, IConvertible, IComparable
    {
        private bool _publishing = false;
        [SerializeField]
        private BubbleDirection _bubbleDirection = BubbleDirection.Parent;
        private IAnimationCallbackReceiver<TTriggers> _relayTarget;
        private enum BubbleDirection
        {
            Parent,
            Child
        }

        private bool IsValid()
        {
            AnimationCallbackReceiverUtil.ComponentSearchLocation location =
                (_bubbleDirection == BubbleDirection.Parent) ? AnimationCallbackReceiverUtil.ComponentSearchLocation.Parent : AnimationCallbackReceiverUtil.ComponentSearchLocation.Child;

            bool valid = AnimationCallbackReceiverUtil.IsValid(transform, location, out _relayTarget);

            // IsValid fills _relayTarget each time; a target that is this component is refused
            // with a warning, since relaying to itself would loop.
            if(object.ReferenceEquals(_relayTarget, this))
            {
                valid = false;

                UnityEngine.Debug.LogWarning("Event relay target is self!");
            }

            return valid;
        }

        public void AnimationEventCallBack(TTriggers trigger)
        {
            if (_publishing)
            {
                return;
            }

            if (IsValid())
            {
                // Set around the forward so that a chain of relays calling back into this one
                // returns at once instead of recursing.
                _publishing = true;
                _relayTarget.AnimationEventCallBack(trigger);
                _publishing = false;
            }
        }
    }
}
