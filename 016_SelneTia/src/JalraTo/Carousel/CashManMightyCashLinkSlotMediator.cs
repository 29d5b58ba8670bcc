/*
 * Drives the Mighty Cash slot. It forwards the base class's cycling jackpot swap index to an
 * AnimationInterpolatorComponent in each slot, forces those components to refresh when the slot is
 * shown, and gives access to the shared top bar text and to the shared or single jackpot
 * container. Slot references are gathered on the first access to JackpotAnimatorReferences and are
 * shared by the swap and visibility code. The base ActivateTrigger decides when a swap plays and
 * which index it gets.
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
    public class CashManMightyCashLinkSlotMediator : CashManJackpotSwapperLinkSlotMediator
    {
        /// <summary>
        /// Text lookups use the "SharedValue" and "SharedLabel" elements, the same names the Double
        /// Up mediator uses.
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
        /// The base class reads only the Length, so these two entries make successive MightyShuffle
        /// triggers pass 0, then 1, then 0 again.
        /// </summary>
        private string[] _jackpotTriggers = new string[]
        {
            "Maxi to Major",
            "Major to Maxi"
        };

        private ComponentsReference[] _jackpotAnimatorReferences;
        
        public CashManMightyCashLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings)
        {
            Type = CashManSlotMediator.MediatorType.MightyCash;
        }

        protected override string[] JackpotTriggers => _jackpotTriggers;
        
        /// <summary>
        /// The first read fills one entry per slot in _slots via GetReference(i) and caches the
        /// array. Later reads return that array even if _slots has grown or shrunk since.
        /// Individual entries may be null.
        /// </summary>
        protected override ComponentsReference[] JackpotAnimatorReferences
        {
            get
            {
                if (_jackpotAnimatorReferences == null)
                {
                    _jackpotAnimatorReferences = new ComponentsReference[_slots.Count];
                    for (int i = 0; i < _slots.Count; i++)
                    {
                        _jackpotAnimatorReferences[i] = GetReference(i);
                    }
                }
                
                return _jackpotAnimatorReferences;
            } 
        }

        /// <summary>
        /// Does nothing for a null transform or when the GameObject already has the requested
        /// active state.
        /// </summary>
        private void SeActive(Transform transform, bool enable)
        {
            if (transform != null && transform.gameObject.activeSelf != enable)
            {
                transform.gameObject.SetActive(enable);
            }
        }
        
        /// <summary>
        /// Deactivating both containers first means that switching from Shared to Single never
        /// leaves two containers showing.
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
        /// Each interpolator receives the index unchanged. A null reference is passed over, but a
        /// non-null one that lacks the component produces a warning with this GameObject's name.
        /// </summary>
        protected override void ActivateJackpotSwapTrigger(int index)
        {
            foreach (ComponentsReference reference in JackpotAnimatorReferences)
            {
                if (reference != null)
                {
                    var animator = reference.Get<AnimationInterpolatorComponent>(_animatorID);
                    if (animator != null)
                    {
                        animator.SetTrigger(index);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("ActivateJackpotSwapTrigger Animator is null " + GameObject.name);
                    }
                }
            }
        }

        /// <summary>
        /// isChangingState ends up true only when the slot goes from hidden to shown, for example
        /// _isVisible false and value true; hiding the slot or repeating the current state yields
        /// false.
        /// </summary>
        public override void SetVisible(bool value)
        {
            bool isChangingState = false;
            if (_isVisible == value)
            {
                isChangingState = false;
            }
            else
            {
                isChangingState = value;
            }
            
            // Because the flag was captured above, it still reflects the earlier visibility.
            // ForceUpdate runs after the base call so the interpolators refresh once the new
            // visibility is in place.
            base.SetVisible(value);

            if (isChangingState)
            {
                foreach (ComponentsReference reference in JackpotAnimatorReferences)
                {
                    if (reference != null)
                    {
                        var animator = reference.Get<AnimationInterpolatorComponent>(_animatorID);
                        if (animator != null)
                        {
                            animator.ForceUpdate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both getters return the TextMeshProUGUI found under their hashed shared name, each
        /// through its own cache.
        /// </summary>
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
