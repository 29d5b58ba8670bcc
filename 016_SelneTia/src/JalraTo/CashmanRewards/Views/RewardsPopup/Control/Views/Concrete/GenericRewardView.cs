/*
 * Base reward view that drives its coin and multiplier display through an AnimationManager
 * component it adds to its own object. EstablishAssets creates that manager and wires its
 * callbacks to the presenter, the collect button and this view. Init starts a repeating refresh
 * that pushes the current bonus into the manager, so the manager must exist before the first
 * refresh runs. Readiness to collect is read from the manager. The collect animation depends on
 * whether the presenter reports that the last win came from the subclass's vault source.
 */
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Components;
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Control.Views.Concrete
{
    public abstract class GenericRewardView<TBonus> : CashmanRewardView<CashmanRewardPresenter<TBonus>, TBonus> where TBonus : class, IRewardBonus
    {
        public Text CoinValue;
        public Text MultiplierValue;
        public Animator WinAnimator;
        public Transform CoinBurstPosition;

        protected AnimationManager AnimationManager;

        protected abstract VaultCollectionSource VaultSourceType { get; }

        protected override void Init()
        {
            base.Init();
            // Calls MaintainAnimationReset by name at once and then every 0.5 seconds; renaming
            // that method stops the refresh without any compile error.
            InvokeRepeating("MaintainAnimationReset", 0f, 0.5f);
        }

        protected override void EstablishAssets()
        {
            base.EstablishAssets();
            EstablishAnimationManager();
        }

        private void EstablishAnimationManager()
        {
            AnimationManager = gameObject.AddComponent<AnimationManager>();
            AnimationManager.DisplayWinAction = HandleDisplayWin;
            AnimationManager.CollectionFinishedAction = CollectionFinished;
            AnimationManager.StateChangedAction += CollectButtonManager.RefreshButtonState;
            AnimationManager.GetRewardBands = GetRewardBands;
            AnimationManager.Init(CoinValue, MultiplierValue, WinAnimator);
            AnimationManager.InitCoinBurst(CoinBurst, CoinBurstPosition);
        }

        private List<CashmanRewardBand> GetRewardBands()
        {
            return Presenter.GetRewardBands();
        }

        private void MaintainAnimationReset()
        {
            AnimationManager.UpdateBonus(CurrentBonus);
        }

        protected override bool IsReadyToCollect()
        {
            return AnimationManager.IsReadyToCollect();
        }

        private void HandleDisplayWin()
        {
            Presenter.DisplayWin();
        }

        protected override void PlayCollectAnimation()
        {
            if (Presenter.GetAndCacheLastWinWasVault(VaultSourceType))
            {
                AnimationManager.PlayVaultCollectAnimation();
            }
            else
            {
                AnimationManager.PlayRegularRewardCollectAnimation();
            }
        }
    }
}
