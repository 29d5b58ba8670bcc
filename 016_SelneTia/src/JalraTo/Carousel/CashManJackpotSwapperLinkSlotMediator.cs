/*
 * Cycles a jackpot swap animation across a carousel slot. Each MightyShuffle trigger passes the
 * current position in JackpotTriggers to the subclass's ActivateJackpotSwapTrigger, then advances
 * that position and wraps it to zero at the end of the array. Subclasses supply the trigger list,
 * the per-slot component references and the way a swap is played.
 */
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Core.Audio;
using SelneTia.JalraTo.Core.Components.UI;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Views;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public abstract class CashManJackpotSwapperLinkSlotMediator : SnappedLinkSlotMediator
    {
        private const string JackpotAnimatorName = "JackpotAnimator";
        /// <summary>
        /// Hashed key for the "JackpotAnimator" entry; it is protected so subclasses use the same
        /// key when they look up components in their references.
        /// </summary>
        protected readonly int _animatorID = Animator.StringToHash(JackpotAnimatorName);

        private int _currentTriggerIndex;

        protected abstract string[] JackpotTriggers { get; }
        protected abstract ComponentsReference[] JackpotAnimatorReferences { get; }

        protected abstract void ActivateJackpotSwapTrigger(int index);

        public CashManJackpotSwapperLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings)
        {
            
        }

        /// <summary>
        /// Calls ActivateTrigger once for every non-null reference whose lookup returns an
        /// Animator, so with two such references a MightyShuffle id advances the index twice.
        /// </summary>
        public void ResetAnimatorToTrigger(CarouselMediatorTriggerType id) {
            foreach (var reference in JackpotAnimatorReferences) {
                if (reference != null) {
                    var animator = reference.Get<Animator>(_animatorID);
                    if (animator != null) {
                        ActivateTrigger(id);
                    }
                }
            }
        }
        
        /// <summary>
        /// Only MightyShuffle has an effect. The index is used before it advances, so with two
        /// triggers successive calls see 0, 1, 0, 1.
        /// </summary>
        public virtual void ActivateTrigger(CarouselMediatorTriggerType id)
        {
            switch (id)
            {
                case CarouselMediatorTriggerType.MightyShuffle:
                    ActivateJackpotSwapTrigger(_currentTriggerIndex);
                    ++_currentTriggerIndex;
                    
                    if (_currentTriggerIndex >= JackpotTriggers.Length)
                    {
                        _currentTriggerIndex = 0;
                    }
                    break;
            }
        }
    }
}
