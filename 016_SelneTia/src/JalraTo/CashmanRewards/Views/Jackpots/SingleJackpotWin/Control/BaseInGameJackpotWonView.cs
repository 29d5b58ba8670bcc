/*
 * Base controller for the in-game jackpot win popup. Awake runs Init, which locks the collect
 * button and subscribes to the presenter's CollectSucessfull value. When that value is true, the
 * button becomes clickable and gets its click listener. TweenRewardValue counts the coin text up
 * from 0 to the presenter's TotalJackpotWin. A click then unhooks, disables and hides the button.
 * Subclasses call the two sequence-complete methods to hand control back to the presenter, and
 * OnDestroy removes the click listener and kills any running tween.
 */
using DG.Tweening;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots.Wins;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.Jackpots.SingleJackpotWin.Control
{
    [RequireComponent(typeof(InGameJackpotWinPopupPresenter))]
    public abstract class BaseInGameJackpotWonView : ViewBehaviour<InGameJackpotWinPopupPresenter>
    {
        [SerializeField] private Button _collectbutton;
        [SerializeField] private TextMeshProUGUI _coinsText;
        private Tweener _coinTween;
        /// <summary>
        /// Seconds the coin count-up takes to go from 0 to TotalJackpotWin; it can be set in the
        /// inspector.
        /// </summary>
        [SerializeField] private float _coinTextCountUptime = 3.0f;

        protected Button CollectButton => _collectbutton;

        void Awake()
        {
            Init();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _collectbutton.onClick.RemoveListener(CollectButtonClicked);
            _coinTween.SafeKill();
        }

        protected virtual void Init()
        {
            _collectbutton.interactable = false;
            Presenter.CollectSucessfull.AddListenerAndCallIt(OnCollectSucessfull);
        }

        private void OnCollectSucessfull(bool success)
        {
            // A false value locks the button again. Only a true value attaches the click handler.
            _collectbutton.interactable = success;
            if (success)
            {
                _collectbutton.onClick.AddListener(CollectButtonClicked);
            }
        }

        public void TweenRewardValue()
        {
            // Kills any running count-up first so that two tweens never write to the same text at
            // once.
            _coinTween.SafeKill();
            _coinTween = new LongTweener(0, Presenter.TotalJackpotWin, _coinTextCountUptime, SetText).Tweener;
            // The final SetText writes the exact total once the tween finishes, so the display
            // always ends on TotalJackpotWin.
            _coinTween.OnComplete(() => SetText(Presenter.TotalJackpotWin));
        }

        private void SetText(long value)
        {
            // "N0" groups thousands with no decimals, for example 1234567 becomes "1,234,567"
            // under a culture that uses commas.
            _coinsText.text = value.ToString("N0");
        }


        protected virtual void CollectButtonClicked()
        {
            // The listener is removed and the button locked before it is hidden, so a collect can
            // be handled only once per enable cycle.
            _collectbutton.onClick.RemoveListener(CollectButtonClicked);
            _collectbutton.interactable = false;
            _collectbutton.gameObject.SetActive(false); // hides coinswing
        }

        /// <summary>
        /// This method is used by specific views. Don't call it directly
        /// </summary>
        public void OnOpenSequenceComplete()
        {
            Presenter.OnOpenSequenceComplete();
        }

        /// <summary>
        /// This method is used by specific views. Don't call it directly
        /// </summary>
        public void OnExitSequenceComplete()
        {
            Presenter.ExitState();
        }
    }
}
