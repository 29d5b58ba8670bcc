/*
 * Shows a special-offer button when the presenter's offer is valid (non-default) and a deal button
 * otherwise, and both open the offer on click. Awake registers OnSpecialOfferChanged on the
 * presenter's SpecialOffer property and sets the initial button state. Each change refreshes the
 * buttons. For a non-null offer it also marks the banner shown and, if the offer has a time limit,
 * starts a countdown coroutine on the shared CoroutineScheduler that redraws the timer once a
 * second. The countdown ends when the offer is cleared, the seconds go negative or the view is
 * destroyed. OnDestroy stops it and removes every listener it added.
 */
#region

using System.Collections;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Mvp.Presenters.Crms.Banners;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace SelneTia.JalraTo.Mvp.Views.Crms.Banners
{
    public class SpecialOfferButtonView : CashmanViewBehaviour<SpecialOfferButtonPresenter>
    {
        [SerializeField]
        private CashmanButton _specialOfferButton;
        [SerializeField]
        private CashmanButton _dealButton;

        [SerializeField]
        private Image _specialOfferButtonImage;
        [SerializeField]
        private ImageETC1ShaderSwapper _buttonImageShaderSwapper;
        [SerializeField]
        private TextMeshProUGUI _timerText;

        [SerializeField]
        private GameObject _specialOfferButtonContainer;
        [SerializeField]
        private GameObject _dealButtonContainer;

        [SerializeField]
        private ParticleSystem _specialOfferButtonParticleSystem;
        [SerializeField]
        private Material _specialOfferEnabledButtonMaterial;

        [SerializeField]
        private Graphic _enabledSpecialOfferButtonText;
        [SerializeField]
        private Graphic _disabledSpecialOfferButtonText;

        [SerializeField]
        private Graphic _enabledDealButtonText;
        [SerializeField]
        private Graphic _disabledDealButtonText;

        private IEnumerator _updateTimerCoroutine;
        private ITimerDisplayFormat _timerDisplay; 

        /// <summary>
        /// Set in OnDestroy so that a countdown still scheduled after destruction leaves its loop
        /// on its next step.
        /// </summary>
        private bool _destroyed;

        protected override void Awake()
        {
            base.Awake();

            // The countdown uses the day and hour templates, with the two remaining format
            // arguments left null.
            _timerDisplay = new TimerDisplayFormat(TimerDisplayFormat.TimeFormatTemplateInDays,
                                                   TimerDisplayFormat.TimeFormatTemplateInHours, null, null);

            Presenter.SpecialOffer.AddListenerAndCallIt(OnSpecialOfferChanged);

            _specialOfferButton.onClick.AddListener(OnSpecialOfferButtonClicked);
            _dealButton.onClick.AddListener(OnSpecialOfferButtonClicked);
            UpdateButtonsState();
        }

        /// <summary>
        /// Example: if an offer is present but default and the UI is active, withValidSpecialOffer
        /// is false. The special-offer container is hidden, and the deal container is shown and
        /// interactable. With no offer, the deal container is still shown because
        /// withValidSpecialOffer is false, but it is disabled and shows its disabled text.
        /// </summary>
        protected override void UpdateButtonsState()
        {
            bool hasSpecialOffer = Presenter.SpecialOffer.Value != null;
            bool uiStateActive = UiEnabledAndStateActive.Value;
            bool withValidSpecialOffer = hasSpecialOffer && !Presenter.SpecialOfferValue.IsDefault;
            bool specilaOfferButtonEnabled = uiStateActive && withValidSpecialOffer;
            bool dealButtonenabled = hasSpecialOffer && uiStateActive && !withValidSpecialOffer;

            _specialOfferButton.SetAudioModel(CashmanAudioModel);
            _dealButton.SetAudioModel(CashmanAudioModel);
            _specialOfferButtonContainer.SetActive(hasSpecialOffer && withValidSpecialOffer);
            _dealButtonContainer.SetActive(!withValidSpecialOffer);

            _specialOfferButton.interactable = specilaOfferButtonEnabled;
            _enabledSpecialOfferButtonText.enabled = specilaOfferButtonEnabled;
            _disabledSpecialOfferButtonText.enabled = !specilaOfferButtonEnabled;
            // A null material makes the Image use its default. Refresh runs after the assignment
            // so the shader swapper sees the current material.
            _specialOfferButtonImage.material = specilaOfferButtonEnabled ? _specialOfferEnabledButtonMaterial : null;
            _buttonImageShaderSwapper.Refresh();

            _dealButton.interactable = dealButtonenabled;
            _enabledDealButtonText.enabled = dealButtonenabled;
            _disabledDealButtonText.enabled = !dealButtonenabled;

            if (specilaOfferButtonEnabled)
            {
                _specialOfferButtonParticleSystem.Play();
            }
            else
            {
                _specialOfferButtonParticleSystem.Stop();
            }
        }

        private IEnumerator UpdateTimer()
        {
            _timerText.text = _timerDisplay.FormatTimeAsCountdown(Presenter.SecondsRemaining);

            // Keeps ticking only while the view is alive and the presenter still holds an offer.
            while (!_destroyed && Presenter.SpecialOffer.Value != null)
            {
                _timerText.text = _timerDisplay.FormatTimeAsCountdown(Presenter.SecondsRemaining);
                // A negative remaining time means the offer has expired. Clearing it through the
                // change handler stops this coroutine.
                if (Presenter.SecondsRemaining < 0)
                {
                    OnSpecialOfferChanged(null);
                    break;
                }

                yield return new WaitForSeconds(1.0f);
            }
        }

        private void OnSpecialOfferButtonClicked()
        {
            Presenter.ShowSpecialOffer();
        }

        private void OnSpecialOfferChanged(ICrmBanner specialOfferCrmItem)
        {
            UpdateButtonsState();
            bool hasSpecialOffer = specialOfferCrmItem != null;
            if (hasSpecialOffer)
            {
                // The banner is marked shown only while its state is ordered before Shown, so
                // repeated change notifications don't show it again.
                if (Presenter.SpecialOfferValue.State < SelneTia.Framework.Mvp.Models.LiveOps.LiveOpsItemState.Shown)
                {
                    Presenter.SpecialOfferValue.ShowBanner();
                }

                // TimeSpan.MaxValue means the offer has no time limit. In that case no countdown
                // runs and the timer's parent object is hidden.
                bool hasTimelimit = Presenter.SpecialOfferValue.TimeLeft != System.TimeSpan.MaxValue;
                if (hasTimelimit)
                {
                    _updateTimerCoroutine = CoroutineScheduler.Instance.RunCoroutine(
                        UpdateTimer(),
                        CoroutineScheduler.CoroutineGroupType.DefaultGroup);
                }
                _timerText.transform.parent.gameObject.SetActive(hasTimelimit);
            }
            else if (_updateTimerCoroutine != null)
            {
                CoroutineScheduler.Instance.StopCoroutine(_updateTimerCoroutine);
                _updateTimerCoroutine = null;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _destroyed = true;
            // The flag is set first, then a null change is sent, which stops any running countdown
            // before the listeners are removed.
            OnSpecialOfferChanged(null);
            Presenter.SpecialOffer.OnChange -= OnSpecialOfferChanged;
            _specialOfferButton.onClick.RemoveListener(OnSpecialOfferButtonClicked);
            _dealButton.onClick.RemoveListener(OnSpecialOfferButtonClicked);
        }
    }
}
