/*
 * Runs the single-jackpot win screen. Awake finds the child animation-event relay and coin burst,
 * and creates a coin counter whose start, update and complete events all rewrite the coin text. It
 * also hooks up the collect button. Entering the state plays two audio layers back to back, and
 * the relay's text-appears event counts the coins up from zero to the jackpot total. Collecting
 * fires a coin burst toward CoinTarget and tells the presenter; the burst ending completes the
 * sequence, and leaving the state stops the second audio layer.
 */
using SelneTia.JalraTo.CashmanRewards.Views.Jackpots.SingleJackpotWin.Art;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.Wins.SingleJackpotWin.Control
{
    using System;
    using Fx;
    using Framework.Audio;
    using Framework.Mvp;
    using Framework.StateMachine;
    using Presenters.Jackpots.Wins;
    using UnityEngine;
    using UnityEngine.UI;

    public class SingleJackpotWinView : Views.ViewBehaviour<SingleJackpotWinPresenter>, IEnterStateHandler, IExitStateHandler
    {
        public Transform CoinTarget;
        public Button Collectbutton;
        public Text CoinsText;
        public float CoinTextCountUptime = 3;

        private SingleJackPotViewAnimationEvents _singleJackPotViewAnimationEvents;
        private WinAmmountTweener _winAmmountTweener;
        private CoinBurst _coinBurst;

        public void Awake()
        {
            Init();
        }

        private void Init()
        {
            // Both children are required; a missing one throws here, before the button is wired.
            EstablishSingleJackPotViewAnimationEvents();
            EstablishCoinTextControl();
            EstablishCoinBurst();
            Collectbutton.onClick.AddListener(CollectButtonClicked);
        }

        private void EstablishSingleJackPotViewAnimationEvents()
        {
            _singleJackPotViewAnimationEvents = GetComponentInChildren<SingleJackPotViewAnimationEvents>();
            if (_singleJackPotViewAnimationEvents == null)
            {
                throw new Exception(this + " Could not establish SingleJackPotViewAnimationEvents");
            }
            _singleJackPotViewAnimationEvents.RewardValueTextAppearsAction += HandleRewardValueTextAppears;
        }

        private void EstablishCoinBurst()
        {
            _coinBurst = GetComponentInChildren<CoinBurst>();
            if (_coinBurst == null)
            {
                throw new Exception(this + " could not establish _coinBurst");
            }
            _coinBurst.AnimationCompletedAction += HandleCoinExplosionCompleted;
        }

        public void EstablishCoinTextControl()
        {
            _winAmmountTweener = new WinAmmountTweener();
            _winAmmountTweener.Start += HandleUpdate;
            _winAmmountTweener.Update += HandleUpdate;
            _winAmmountTweener.Complete += HandleUpdate;
        }

        /// <summary>
        /// One handler serves all three tweener events, so the text shows the current value and
        /// ends on the final one.
        /// </summary>
        private void HandleUpdate()
        {
            CoinsText.text = _winAmmountTweener.GetCoinValue();
        }

        public void OnEnterState()
        {
            PlayJackpotAudio();
        }

        private void PlayJackpotAudio()
        {
            // The second layer is started, stopped, then scheduled on the DSP clock for when the
            // first layer's clip ends, so it follows without a gap.
            float jackpotVideoLayer1Length = PlayClip("Daily Wheel Jackpot Win Layer 1", audioGroup: AudioGroups.Sounds).clip.length;
            AudioSource jackpotVideoLayer2 = PlayClip("Daily Wheel Jackpot Win Layer 2", 0, true, AudioGroups.Sounds);
            jackpotVideoLayer2.Stop();
            jackpotVideoLayer2.PlayScheduled(AudioSettings.dspTime + jackpotVideoLayer1Length);
        }

        private void HandleRewardValueTextAppears()
        {
            // Counts from 0 to the presenter's total over CoinTextCountUptime, which defaults to
            // 3.
            _winAmmountTweener.TweenFromTo(0, Presenter.TotalJackpotWin, CoinTextCountUptime);
        }

        public void OnExitState()
        {
            // Stopped by name, because the second layer may still be playing on exit.
            StopClip("Daily Wheel Jackpot Win Layer 2");
        }

        private void CollectButtonClicked()
        {
            // The listener is removed and the button is disabled and hidden, so collecting happens
            // only once.
            Collectbutton.onClick.RemoveListener(CollectButtonClicked);
            Collectbutton.interactable = false;
            Collectbutton.gameObject.SetActive(false);
            _coinBurst.Target = CoinTarget;
            // The burst starts at the button and flies to CoinTarget; the presenter is told right
            // away, not when the burst ends.
            _coinBurst.transform.position = Collectbutton.transform.position;
           
            _coinBurst.Go();
            Presenter.Collect();
        }

        private void HandleCoinExplosionCompleted()
        {
            // The end of the burst is what ends the sequence.
            Presenter.SequenceComplete();
        }
    }
}
