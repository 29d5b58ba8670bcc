/*
 * Shows the prize that was won. On Start it reads the prize from the presenter, optionally spawns
 * a coin pile, and starts the animator. Each frame the label shows DisplayPrizePercentage of that
 * prize. Collect plays the finish animation, locks the button, and runs a coin burst that is
 * handed the presenter's collect callback.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.DailyWheel
{
    [RequireComponent(typeof (Animator))]
    public class DailyWheelRewardWonView : ViewBehaviour<GenericDailyWheelRewardPresenter>
    {
        private const string StartTriggerName = "Start";
        private const string FinishAnimationTriggerName = "FinishAnimation";

        [SerializeField] private TextMeshProUGUI _textPrizeValue;
        [SerializeField] private CoinBurst       _coinBurst;
        [SerializeField] private Button          _buttonCollect;
        [SerializeField] private bool            _shouldSpawnCoins;
        [SerializeField] private CoinPileContainer _coinPileContainer;
        /// <summary>
        /// The fraction of the prize to show, read every frame by Update. At 0 the label shows 0,
        /// and above 0.99 it shows the full prize.
        /// </summary>
        [Range(0,1)]
        public  float     DisplayPrizePercentage;

        private Animator _animator;
        private float          _lastPrizePercentage;
        private long           _prizeValueToDisplay;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            StopClip("audio/Daily Wheel Coins Fill", 0.5f);
        }

        private void Start()
        {
            _buttonCollect.onClick.AddListener(OnCollectClick);
            _prizeValueToDisplay = Presenter.PrizeValue;

            if (_shouldSpawnCoins && _coinPileContainer != null)
            {
                _coinPileContainer.InstanciateCoinPile(AssetModel, _prizeValueToDisplay
                    , (coinPileAnimator) =>
                    {
                        // Once created, the coin pile fires its own Start trigger alongside the
                        // view's.
                        coinPileAnimator.SetTrigger(StartTriggerName);
                    });
            }
            
            _animator.SetTrigger(StartTriggerName);
        }

        private void SetText(float x)
        {
            if (Mathf.Approximately(_lastPrizePercentage, x))
            {
                return;
            }

            // Example: a prize of 12,345 with x = 0.5 gives 6,172.5, truncated to 6,172. The "n0"
            // format then adds group separators.
            long prizeValue = (long) (x * System.Convert.ToSingle(_prizeValueToDisplay));
            // Near the end, the exact presenter value replaces the float product, which can round
            // for large prizes because a float holds only about seven significant digits.
            if (x > 0.99f)
            {
                prizeValue = Presenter.PrizeValue;
            }

            _textPrizeValue.SetText(prizeValue.ToString("n0"));
        }

        private void Update()
        {
            SetText(DisplayPrizePercentage);
        }

        private void OnCollectClick()
        {
            _animator.SetTrigger(FinishAnimationTriggerName);
            // Disabled so repeated clicks can't start another burst or reach the presenter twice.
            _buttonCollect.interactable = false;
            // Presenter.OnCollectClicked is handed to the coin burst as its callback rather than
            // being called here.
            _coinBurst.Go(Presenter.OnCollectClicked);
        }
    }
}
