/*
 * Base for reward popup views bound to a presenter whose Bonus value they follow. On Awake it
 * finds the popup's CanvasGroup in its parents and adds a CollectButtonManager to the collect
 * button and a JackpotValueManager to the jackpot text. Only then does it listen for bonus
 * changes, which feed both managers. A collect click locks the popup, marks collection in progress
 * and asks the presenter to collect: success runs the subclass's PlayCollectAnimation, failure
 * unlocks. Subclasses must call CollectionFinished when their animation ends to unlock the popup.
 */
using System;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Components;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.UI;
using ILogger = SelneTia.CyleBex.Core.Logging.ILogger;
using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Control.Views
{
    abstract public class CashmanRewardView<TPresenter, TBonus> :
                                        ViewBehaviour<TPresenter>,
                                        ICashmanRewardView
                                            where TPresenter : CashmanRewardPresenter<TBonus>
                                            where TBonus : class, IRewardBonus
    {
        public Text JackpotValue;
        public Button CollectButton;                
        public CoinBurst CoinBurst;

        public bool IsCollectionInProgress { get; private set; }

        protected TBonus CurrentBonus;
        protected CollectButtonManager CollectButtonManager;
        protected JackpotValueManager JackpotValueManager;
        private CanvasGroup _popupCanvasGroup;

        /// <summary>
        /// Passed to CollectBonus as the success callback.
        /// </summary>
        protected abstract void PlayCollectAnimation();

        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
            EstablishAssets();
            // Assets are set up first because OnBonusChanged writes to both managers.
            Presenter.Bonus.AddListenerAndCallIt(OnBonusChanged);
        }

        private void OnDestroy()
        {
            // Unsubscribes so a destroyed view no longer receives bonus changes.
            Presenter.Bonus.OnChange -= OnBonusChanged;
        }
        
        protected virtual void EstablishAssets()
        {
            try
            {
                EstablishCanvasGroup();
                EstablishCollectButton();
                EstablishJackpotValueManager();
            }
            catch (Exception e)
            {
                string message = "Error establishing CashmanRewardView "+ e.Message;
                Log.Error(this, message);
                // Rethrows a plain Exception with the prefixed message, so callers see the failing
                // step only through that text.
                throw new Exception(message);
            }
        }

        private void EstablishCanvasGroup()
        {
            _popupCanvasGroup = GetComponentInParent<CanvasGroup>();

            if (_popupCanvasGroup == null)
            {
                throw new Exception(this + " Could not establish CanvasGroup.");
            }            
        }

        private void EstablishJackpotValueManager()
        {
            JackpotValueManager = JackpotValue.gameObject.AddComponent<JackpotValueManager>();
            JackpotValueManager.Init();
        }

        private void EstablishCollectButton()
        {
            CollectButtonManager = CollectButton.gameObject.AddComponent<CollectButtonManager>();
            CollectButtonManager.OnClick += HandleCollectClick;
            // Delegates are assigned before Init because CollectButtonManager.Init throws if
            // either is missing.
            CollectButtonManager.ReadyToCollectFunc += IsReadyToCollect;
            CollectButtonManager.Init();
        }

        protected virtual void OnBonusChanged(TBonus bonusValue)
        {
            if (bonusValue == null)
            {
                // A null bonus is ignored and the previous bonus stays in place.
                return;
            }

            CurrentBonus = bonusValue;
            CollectButtonManager.UpdateBonus(bonusValue);
            JackpotValueManager.UpdateBonus(bonusValue);
        }


        protected virtual bool IsReadyToCollect()
        {
            // Before the first bonus arrives, the button reports not ready.
            if (CurrentBonus == null)
            {
                return false;
            }

            return CurrentBonus.IsReadyToCollect();
        }

        void HandleCollectClick()
        {
            DisableUI();
            IsCollectionInProgress = true;
            Presenter.CollectBonus(PlayCollectAnimation, CollectionFailed);
        }        

        protected override void DisableUI()
        {
            // The CanvasGroup comes from a parent, so this blocks input on the whole popup, not
            // just this view.
            _popupCanvasGroup.interactable = false;
            base.DisableUI();
        }

        protected override void EnableUI()
        {
            _popupCanvasGroup.interactable = true;
            base.EnableUI();
        }   
        
        protected void CollectionFailed()
        {
            // A failed collection unlocks the popup just as a finished one does.
            CollectionFinished();
        }

        protected void CollectionFinished()
        {
            IsCollectionInProgress = false;
            EnableUI();
        }

    }
}
