/*
 * Shows a coin reward. Each prize value from the presenter spawns a coin pile, and every frame the
 * displayed number counts up as DisplayPrizePercentage moves from 0 to 1. The collect button gets
 * its click listener only when the count has finished and the presenter reports a successful
 * collect, in whichever order those two happen.
 */
using System;
using DG.Tweening;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Presenters;
using SelneTia.JalraTo.StateMachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    [RequireComponent(typeof(Animator))]
    public partial class CoinRewardBonusView<TPresenter> : ViewBehaviour<TPresenter>
        where TPresenter : PresenterBehaviour, ICoinRewardBonusPresenter, IEnterStateHandler
    {
        /// <summary>
        /// The fraction of the prize shown; Update reads it every frame until the count finishes.
        /// </summary>
        [Range(0f, 1f)]
        public float DisplayPrizePercentage;

        [SerializeField]
        protected Button ButtonCollect;

        [SerializeField]
        protected CoinPileContainer CoinPileContainer;

        [SerializeField]
        protected TextMeshProUGUI PrizeValueText;

        private bool _rewardValueAnimated = false;
        private float _lastPrizePercentage;
        private long _prizeValueToDisplay;

        private void Awake()
        {
            TPresenter presenter = GetComponentInParent<TPresenter>();
            
            presenter.PrizeValue.OnChange += DisplayPrize;
        }
        
        /// <summary>
        /// Every change of the prize value stores it and spawns another coin pile with its Start
        /// trigger set.
        /// </summary>
        private void DisplayPrize(long prizeValue)
        {
            _prizeValueToDisplay = prizeValue;
            if (CoinPileContainer != null)
            {
                CoinPileContainer.InstanciateCoinPile(AssetModel, _prizeValueToDisplay,
                    (coinPileAnimator) => { coinPileAnimator.SetTrigger("Start"); });
            }

        }

        public virtual void OnEnterState()
        {
            TPresenter presenter = GetComponentInParent<TPresenter>();
            // AddListenerAndCallIt also runs the handler at once with the current value, so the
            // button state is set on entry.
            presenter.CollectSucessfull.AddListenerAndCallIt(OnCollectSucessfull);

        }

        private void OnCollectSucessfull(bool success)
        {
            // The button's interactable flag holds the collect result, which
            // EvaluateCollectButtonReady then reads.
            ButtonCollect.interactable = success;
            EvaluateCollectButtonReady();
        }

        private void EvaluateCollectButtonReady()
        {
            if (_rewardValueAnimated && ButtonCollect.interactable)
            {
                // AddListener does not remove earlier entries, so the earlier one is removed first
                // and only one listener stays.
                ButtonCollect.onClick.RemoveListener(OnCollectButtonClicked);
                ButtonCollect.onClick.AddListener(OnCollectButtonClicked);
            }
        }

        private void OnCollectButtonClicked()
        {
            // The one listener goes, so a further click does not collect again.
            ButtonCollect.onClick.RemoveListener(OnCollectButtonClicked);
            GetComponentInParent<TPresenter>().OnCollectButton();
        }

        private void SetText(float x)
        {
            if (Mathf.Approximately(_lastPrizePercentage, x))
            {
                return;
            }

            // The prize is rounded to float precision here. For example, a prize of 1,000,000 at x
            // = 0.5 shows 500000, and the exact value replaces it once x passes 0.99.
            long prizeValueCurrent = (long)(x * System.Convert.ToSingle(_prizeValueToDisplay));

            if (x > 0.99f)
            {
                prizeValueCurrent = _prizeValueToDisplay;
                _rewardValueAnimated = true;
                EvaluateCollectButtonReady();
            }
            
            // The n0 format gives no decimals and group separators that follow the current
            // culture.
            PrizeValueText.SetText(prizeValueCurrent.ToString("n0"));
        }

        private void Update()
        {
            // Once the count has finished, Update stops writing the text, so later changes to
            // DisplayPrizePercentage have no effect.
            if (!_rewardValueAnimated)
            {
                SetText(DisplayPrizePercentage);
            }
        }
    }
}


namespace SelneTia.JalraTo.Views
{
    // FacebookConnectBonusPresenter is a Framework bonus presenter, not a coin reward one: the view takes the coin reward presenter it sits under.
    public class FacebookCoinRewardBonusView : CoinRewardBonusView<AbstractCoinRewardBonusPresenter>
    {
        
    }
}
