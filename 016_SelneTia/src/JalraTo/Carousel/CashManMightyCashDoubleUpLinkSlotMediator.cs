/*
 * Mediator for the Mighty Cash Double Up slot. It plays the base class's jackpot swap on each
 * slot's interpolator component and exposes the shared top bar text and the jackpot containers.
 * The base class picks the trigger index from the two-entry list, and this class hands that index
 * to each AnimationInterpolatorComponent found under the inherited JackpotAnimator key. The
 * per-slot references are collected on first use and reused by the swap and by SetVisible.
 */
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Core.Audio;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Views;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManMightyCashDoubleUpLinkSlotMediator : CashManJackpotSwapperLinkSlotMediator
    {
        /// <summary>
        /// Top bar text is read from the "SharedValue" and "SharedLabel" elements rather than from
        /// a tier element.
        /// </summary>
        private const string TopBarValueName = "SharedValue";
        private const string TopBarLabelName = "SharedLabel";
        private const string SharedJackpotContainerName = "SharedJackpotContainer";
        private const string SingleJackpotContainerName = "SingleJackpotContainer";

        private readonly int _topBarTabValueNameID = Animator.StringToHash(TopBarValueName);
        private readonly int _topBarTabLabelNameID = Animator.StringToHash(TopBarLabelName);
        private readonly int _sharedJackpotContainerNameID = Animator.StringToHash(SharedJackpotContainerName);
        private readonly int _singleJackpotContainerNameID = Animator.StringToHash(SingleJackpotContainerName);

        private CachedComponent<TextMeshProUGUI> _topBarValue = new CachedComponent<TextMeshProUGUI>();
        private CachedComponent<TextMeshProUGUI> _topBarLabel = new CachedComponent<TextMeshProUGUI>();
        private CachedComponent<RectTransform> _sharedJackpotContainer = new CachedComponent<RectTransform>();
        private CachedComponent<RectTransform> _singleJackpotContainer = new CachedComponent<RectTransform>();

        private int _currentTriggerIndex = 0;

        /// <summary>
        /// Only the length of this list drives the base cycle, so two entries make the swap index
        /// alternate between 0 and 1.
        /// </summary>
        private string[] _jackpotTriggers = new string[]
        {
            "Maxi to Major",
            "Major to Maxi"
        };

        private ComponentsReference[] _jackpotAnimatorReferences;
        
        public CashManMightyCashDoubleUpLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings) {
            Type = CashManSlotMediator.MediatorType.MightyCashDoubleUp;
        }

        protected override string[] JackpotTriggers { get { return _jackpotTriggers; } }

        /// <summary>
        /// Built lazily with one entry per slot from GetReference, sized by _slots.Count at first
        /// access. Later changes to _slots are not picked up because the array is never rebuilt.
        /// Entries can be null, and every user checks for that.
        /// </summary>
        protected override ComponentsReference[] JackpotAnimatorReferences {
            get
            {
                if (_jackpotAnimatorReferences == null) {
                    _jackpotAnimatorReferences = new ComponentsReference[_slots.Count];
                    for (int i = 0; i < _slots.Count; i++) {
                        _jackpotAnimatorReferences[i] = GetReference(i);
                    }
                }


                return _jackpotAnimatorReferences;
            } 
        }
        
        /// <summary>
        /// Null-tolerant toggle that calls SetActive only when the state would change.
        /// </summary>
        private void SeActive(Transform transform, bool enable)
        {
            if (transform != null && transform.gameObject.activeSelf != enable)
            {
                transform.gameObject.SetActive(enable);
            }
        }
        
        /// <summary>
        /// Hides both containers, then shows the one that matches the display type; any other value
        /// leaves both hidden.
        /// </summary>
        public void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            var sharedContainer = _sharedJackpotContainer.GetValue(GameObject, _sharedJackpotContainerNameID);
            var singleContainer = _singleJackpotContainer.GetValue(GameObject, _singleJackpotContainerNameID);

            SeActive(sharedContainer, false);
            SeActive(singleContainer, false);

            switch (dispayType)
            {
                case LinkedJackpotDispayType.Shared:
                    SeActive(sharedContainer, true);
                    break;

                case LinkedJackpotDispayType.Single:
                    SeActive(singleContainer, true);
                    break;
            }
        }

        /// <summary>
        /// Passes the integer index, not the trigger name, to each interpolator. Null references
        /// are skipped silently, while a reference without an interpolator logs a warning naming
        /// this GameObject.
        /// </summary>
        protected override void ActivateJackpotSwapTrigger(int index) {
            foreach (ComponentsReference reference in JackpotAnimatorReferences) {
                if (reference != null) {
                    var animator = reference.Get<AnimationInterpolatorComponent>(_animatorID);
                    if (animator != null) {
                        animator.SetTrigger(index);
                    } else {
                        UnityEngine.Debug.LogWarning("ActivateJackpotSwapTrigger Animator is null " + GameObject.name);
                    }
                }
            }
        }

        /// <summary>
        /// Refresh happens only on a change from hidden to visible. With _isVisible false and value
        /// true the flag is true, whereas showing an already visible slot or hiding it leaves the
        /// flag false.
        /// </summary>
        public override void SetVisible(bool value) {
            bool isChangingState = false;
            if (_isVisible == value) {
                isChangingState = false; 
            } else {
                isChangingState = value;
            }


            // The flag is computed before this call, so it compares against the visibility held
            // before the call. Interpolators are forced to update only after the base has applied
            // the new state.
            base.SetVisible(value);
            
            if (isChangingState) {
                foreach (ComponentsReference reference in JackpotAnimatorReferences) {
                    if (reference != null) {
                        var animator = reference.Get<AnimationInterpolatorComponent>(_animatorID);
                        if (animator != null) {
                            animator.ForceUpdate();
                        }
                    }
                }
            }
        }
        

        public TextMeshProUGUI GetTopBarValue()
        {
            return _topBarValue.GetValue(GameObject, _topBarTabValueNameID);
        }
        
        public TextMeshProUGUI GetTopBarLabel()
        {
            return _topBarLabel.GetValue(GameObject, _topBarTabLabelNameID);
        }
    }
}
