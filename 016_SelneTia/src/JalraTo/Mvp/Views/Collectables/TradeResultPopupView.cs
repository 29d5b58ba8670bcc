/*
 * Shows the outcome of a trade as either a coin reward alone or coins plus a box tier. A null box
 * tier on the result selects the coins-only layout. Awake zeroes the scale root and subscribes to
 * the presenter's trade result. Each non-null result fills the texts, shows the matching body,
 * hooks the collect button and loads the needed sprites. Once every needed sprite has arrived, the
 * enter animation plays and its completion enables the UI. A click disables the UI, plays a coin
 * burst and then the exit animation, after which the UI is enabled again and the presenter is
 * told.
 */
using System;
using SelneTia.JalraTo.Collectables;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Views.Collectables.Animations;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Core.Promises;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using TradeResultAnimationTriggers =
 SelneTia.JalraTo.Mvp.Views.Collectables.Animations.TradeResultAnimationTriggers;
using SelneTia.JalraTo.Mvp.Localization;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    /// <summary>
    /// The animation event system required here is the one the AnimationEventSystem property finds
    /// with GetComponent.
    /// </summary>
    [RequireComponent(typeof(TradeResultPopupPresenter),
        typeof(Animations.TradeResultAnimationEventSystem))]
    public class TradeResultPopupView : AbstractCollectablesPopupView<TradeResultPopupPresenter>
    {
        [Header("Button")]
        [SerializeField]
        private Button _collectButton;
        [SerializeField]
        private TextMeshProUGUI _buttonText;

        [Header("Single Reward")]
        [SerializeField]
        private GameObject _singleRewardGameObject;
        [SerializeField]
        private TextMeshProUGUI _coinsValueSingleRewardText;
        [SerializeField]
        private Image _coinsSingleRewardImage;
        [SerializeField]
        private CoinBurst _coinBurst;
        [SerializeField]
        private TextMeshProUGUI _multiplierText;

        [Header("Dual Reward")]
        [SerializeField]
        private GameObject _dualRewardGameObject;
        [SerializeField]
        private TextMeshProUGUI _coinsValueDualRewardText;
        [SerializeField]
        private Image _coinsDualRewardImage;
        [SerializeField]
        private TextMeshProUGUI _boxTierText;
        [SerializeField]
        private Image _boxImage;

        /// <summary>
        /// Set to zero scale in InitializeView; nothing in this class sets it back.
        /// </summary>
        [SerializeField]
        private Transform _uiScaleRoot;

        private IAnimationEventSystem<TradeResultAnimationTriggers> _animationEventSystem;
        private TradeResult _tradeResult;
        private TradeResultAnimationTriggers _enterAnimationTrigger;
        private Sprite _boxSprite;
        private Sprite _coinsSprite;
        /// <summary>
        /// Created fresh by LoadSprites and dispatched by EvaluateAllSpritesLoaded once every
        /// sprite the current layout needs has been set.
        /// </summary>
        private Promise _spriteLoadingOutcome;

        /// <summary>
        /// Coins-only when the result carries no box tier. It reads _tradeResult, so it and every
        /// property built on it need a result to have been stored first.
        /// </summary>
        private bool IsSingleReward
        {
            get { return _tradeResult.BoxTier == null; }
        }

        private TextMeshProUGUI CoinsText
        {
            get { return IsSingleReward==false ? _coinsValueDualRewardText : _coinsValueSingleRewardText; }
        }

        private Image CoinsImage
        {
            get { return IsSingleReward==false ? _coinsDualRewardImage : _coinsSingleRewardImage; }
        }

        private IAnimationEventSystem<TradeResultAnimationTriggers> AnimationEventSystem
        {
            // Looked up once with GetComponent and cached on first use.
            get { return _animationEventSystem ?? (_animationEventSystem = GetComponent< IAnimationEventSystem<TradeResultAnimationTriggers>>()); }
        }

        private CollectablesBoxesFactory BoxesFactory
        {
            get { return Presenter.BoxesFactory; }
        }

        private TradeResultAnimationTriggers EnterAnimationTrigger
        {
            get { return IsSingleReward ? TradeResultAnimationTriggers.SingleItemEnter : TradeResultAnimationTriggers.DualItemEnter; }
        }

        private TradeResultAnimationTriggers ExitAnimationTrigger
        {
            get { return IsSingleReward ? TradeResultAnimationTriggers.SingleItemExit : TradeResultAnimationTriggers.DualItemExit; }
        }
        #region Unity
        protected override void Awake()
        {
            // The base setup runs before InitializeView subscribes, so the presenter is ready when
            // the handler is first called.
            base.Awake();
            InitializeView();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler added in Subscribe, so the presenter's value no longer calls
            // into a destroyed view.
            Unsubscribe();
        }
        #endregion Unity

        #region Private
        private void Subscribe()
        {
            // The handler also runs at once with the current value, which may still be null.
            Presenter.TradeResult.AddListenerAndCallIt(OnTradeResult);
        }
        
        private void Unsubscribe()
        {
            Presenter.TradeResult.OnChange -= OnTradeResult;
        }

        private void InitializeView()
        {
            _uiScaleRoot.localScale = Vector3.zero;
            Subscribe();
            UpdateButtonsState();
        }

        private void OnTradeResult(TradeResult tradeResult)
        {
            // A null result, such as the one the immediate call can pass, changes nothing and adds
            // no button listener.
            if (tradeResult == null)
            {
                return;
            }

            // Stored before any text is set, because CoinsText and IsSingleReward read this field.
            _tradeResult = tradeResult;

            // "N0" gives group separators and no decimals, so 12500 shows as "12,500" under an
            // English culture.
            CoinsText.text = Translate(TranslationKeys.COLLECTABLES_TRADE_RESULT_COINS, tradeResult.CoinReward.ToString("N0"));
            // A multiplier of 3 shows as "x3".
            _multiplierText.text = string.Format("x{0}", tradeResult.Multiplier.ToString());

            if (IsSingleReward == false)
            {
                _boxTierText.text = Translate(TranslationKeys.COLLECTABLES_TRADE_RESULT_BOX_TIER_FORMAT, tradeResult.BoxTier.Name.ToUpper());
            }
            SelectRewardGuiBody();
            SetButtonText();
            _collectButton.onClick.AddListener(OnButtonClicked);
            
            // The enter animation waits on the sprite promise, so a failed sprite load means it
            // never starts.
            LoadSprites().Then(StartEnterAnimation);
        }

        private void SetButtonText()
        {
            var translationKey = IsSingleReward ? TranslationKeys.COLLECTABLES_TRADE_RESULT_TO_ALBUM : TranslationKeys.COLLECTABLES_TRADE_RESULT_OPEN_BOX;
            _buttonText.text = Translate(translationKey);
        }

        private IPromise LoadSprites()
        {
            _spriteLoadingOutcome = new Promise(); 

            var album = _tradeResult.Album;

            // Both loads go out at once, and either may finish first. A failure sends the
            // presenter back to the album and leaves the outcome promise pending.
            BoxesFactory.LoadTradeSprite(album, _tradeResult.CoinRewardTier, true, true)
                .Then(SetCoinSprite)
                .Fail(Presenter.ThrowErrorAndReturnToAlbum);
            
            if (IsSingleReward == false)
            {
                // The box sprite is keyed by the box tier's id, and the coin sprite by the coin
                // reward tier.
                BoxesFactory.LoadTradeSprite(album, _tradeResult.BoxTier.Id, true, false)
                    .Then(SetBoxTierSprite)
                    .Fail(Presenter.ThrowErrorAndReturnToAlbum);
            }
            
            return _spriteLoadingOutcome;
        }
        
        private void SetCoinSprite(Sprite coinsSprite)
        {
            CoinsImage.sprite = _coinsSprite = coinsSprite;
            EvaluateAllSpritesLoaded();
        }

        private void SetBoxTierSprite(Sprite boxSprite)
        {
            _boxImage.sprite = _boxSprite = boxSprite;
            EvaluateAllSpritesLoaded();
        }

        /// <summary>
        /// Whichever load finishes last dispatches. With a dual reward whose coins arrive first,
        /// the box sprite is still null, so nothing happens. When the box then arrives, both are
        /// set and the promise dispatches. With a single reward, the coin sprite alone dispatches
        /// it.
        /// </summary>
        private void EvaluateAllSpritesLoaded()
        {
            if (IsSingleReward == true || _boxSprite != null)
            {
                if (_coinsSprite != null)
                {
                    _spriteLoadingOutcome.Dispatch();
                }
            }
        }

        private void StartEnterAnimation()
        {
            // The enter trigger's completion is the only path in this class that enables the UI
            // before the first click.
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(EnterAnimationTrigger, OnEnterAnimationComplete, false);

            if (IsSingleReward == true)
            {
                // The single layout also fires the multiplier trigger, with no callback attached.
                AnimationEventSystem.SetAnimationTriggerAndEventCallback(TradeResultAnimationTriggers.StartTradeMultiplier, null, false);
            }
        }

        private void OnEnterAnimationComplete()
        {
            EnableUI();
        }

        private void OnButtonClicked()
        {
            // The UI stays disabled through the coin burst and the exit animation, and is enabled
            // again only in OnExitAnimationComplete.
            DisableUI();

            PlayCoinBurstThenExit();
        }

        private void PlayCoinBurstThenExit()
        {
            // The handler is attached before Go, so a burst that completes during Go still reaches
            // StartExitAnimation.
            _coinBurst.AnimationCompletedAction+=StartExitAnimation;
            _coinBurst.Go();
        }

        private void StartExitAnimation()
        {
            // Detached first, so the handler runs once for each click's burst.
            _coinBurst.AnimationCompletedAction-=StartExitAnimation;
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(ExitAnimationTrigger, OnExitAnimationComplete, false);
        }

        private void OnExitAnimationComplete()
        {
            // The UI is enabled again before the presenter handles the click.
            EnableUI();
            Presenter.OnButtonClicked();
        }

        private void SelectRewardGuiBody()
        {
            _singleRewardGameObject.SetActive(IsSingleReward);
            _dualRewardGameObject.SetActive(IsSingleReward == false);
        }

        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();

            // The collect button is interactable only when a trade result exists and the UI is
            // enabled and active.
            _collectButton.interactable = Presenter.TradeResult.Value != null && UiEnabledAndStateActive.Value;
        }
        #endregion Private
    }
}
