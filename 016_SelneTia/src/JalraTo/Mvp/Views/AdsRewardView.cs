/*
 * Shows the awarded coins from the presenter and, on a collect click, plays a coin burst and a
 * sound, handing the presenter's OnCollectComplete to the burst.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
    using Presenters;
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;
    using JalraTo.UI;
    using Audio;
    using SelneTia.Framework.Audio;

    public class AdsRewardView : ViewBehaviour<AdsRewardPresenter>
    {
        public TMP_Text RewardText;
        public CashmanButton CollectButton;
        public Fx.CoinBurst CoinBurst;

        private void Awake()
        {
            CollectButton.SetAudioModel(CashmanAudioModel);
            // The reward text follows the presenter's AwardedCoins value.
            Presenter.AwardedCoins.AddListenerAndCallIt(OnAwardCoinsChanged);
            CollectButton.onClick.AddListener(OnCollectClick);
        }

        private void OnAwardCoinsChanged(string awardCoins)
        {
            RewardText.text = awardCoins;
        }

        private void OnCollectClick()
        {
            // The button is disabled and stripped of its listeners so the collect sequence can
            // start only once.
            CollectButton.interactable = false;
            CollectButton.onClick.RemoveAllListeners();
            CoinBurst.gameObject.SetActive(true);
            CoinBurst.Go(Presenter.OnCollectComplete);
            PlayClip("audio/Coin Explosion", 0f, false, AudioGroups.Sounds, 1f, 0, -1d);
        }
    }
}
