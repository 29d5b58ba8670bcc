/*
 * Presenter for a single reward panel, chosen by a serialized reward type, that collects the bonus
 * and opens the matching prize popup. The Reward property maps that type to one of the reward
 * model's three rewards on every read. CollectBonus keeps the caller's success and failure
 * callbacks in fields until the collected data comes back, and OnBonusCollected picks which one to
 * call and then clears both. Entering the state syncs the wallet's displayed balance.
 */
namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    using System;
    using System.Linq;
    using Cashman.CashmanRewards.Models;
    using Core.Extensions.CSharp;
    using SelneTia.CyleBex.DataContracts;
    using Framework.Mvp.Models.Errors;
    using Mvp.Models.Rewards;
    using Mvp.Models.Wallet;
    using Mvp.Presenters;
    using UnityEngine;
    using StateMachine;
    
    public class CashmanRewardPresenter : PresenterBehaviour, IEnterStateHandler
    {
        /// <summary>
        /// Set in the inspector, and it decides which reward every other member works with.
        /// </summary>
        [SerializeField] private PresentedRewardType _presenterRewardType;
        private Action _onCollectionComplete;
        private Action _onCollectionFailed;

        public ICoinRewardPrizeValue CollectedRewardPrize
        {
            get { return Reward.LastCollectedPrize; }
        }

        public PresentedRewardType PresenterRewardType { get { return _presenterRewardType; } }
        protected ICashmanRewardsModel RewardsModel { get { return Locator.Get<ICashmanRewardsModel>(); } }
        protected ICashmanWalletModel WalletModel { get { return Locator.Get<ICashmanWalletModel>(); } }

        /// <summary>
        /// The model is looked up on each call, so the result follows whatever the locator holds at
        /// that moment.
        /// </summary>
        public ICashmanReward Reward
        {
            get
            {
                ICashmanReward result = null; 
                switch (_presenterRewardType)
                {
                    case PresentedRewardType.DailyWheel:
                        result = RewardsModel.DailyReward;
                        break;
                    case PresentedRewardType.InstantBonus:
                        result = RewardsModel.InstantReward;
                        break;
                    case PresentedRewardType.TurboBonus:
                        result = RewardsModel.TurboReward;
                        break;
                    default:
                        // A type outside the three handled values fails loudly and does not return
                        // null.
                        throw new Exception("Unrecognized presented reward type.");
                }

                return result;
            }
        }

        public bool LastWinWasVault
        {
            // Reads the prize recorded by the last collection, so it is only meaningful after a
            // collect.
            get { return CollectedRewardPrize.Type == RewardPrizeType.Vault; }
        }

        public IRewardBonus Bonus
        {
            get { return Reward.RewardBonus; }
        }

        public long CollectedBonusCoinsAmount
        {
            get  {  return CollectedRewardPrize.MultipliedValue;}
        }

        private void OnDestroy()
        {
            // Pairs with the this.Lambda wrappers that CollectBonus attaches to the collect
            // promise.
            InvalidateLambdas();
        }

        public void CollectBonus(Action onCollectionComplete, Action onCollectionFailed)
        {
            // Stored for OnBonusCollected. A second call before the first completes overwrites
            // them.
            _onCollectionComplete = onCollectionComplete;
            _onCollectionFailed = onCollectionFailed;
            Reward.CollectBonus()
                .Then(this.Lambda<IBonusesCollectedData>(OnBonusCollected))
                .Fail(this.Lambda<Exception>((_) =>
                {
                    // A failed promise raises an InvalidBonus error, and the failure callback is
                    // attached to that error and not called directly.
                    ThrowError((Error.InvalidBonus.WithCallBack(onCollectionFailed)), true);
                }));
        }

        private void OnBonusCollected(IBonusesCollectedData data)
        {
            // Takes the first returned bonus with the same Type as this panel's bonus.
            // ElementAt(0) throws if none matches.
            var bonus = data.Bonuses.Where(dataBonus => dataBonus.Type == Bonus.Type).ElementAt(0) as IRewardBonus;
            // The server's collected flag, not the promise outcome, decides success here.
            if (bonus.IsCollected)
            {
                _onCollectionComplete.Call();
            }
            else
            {
                _onCollectionFailed.Call();
            }

            // Cleared so a late or repeated result cannot call the same callbacks twice.
            _onCollectionComplete = _onCollectionFailed = null;
        }
        
        public void OpenCoinRewardCollectPopup()
        {
            Dispatch(StateMachineEvents.Triggers.CashmanRewardsToCollectCoinPrizePopup, CollectedRewardPrize);
        }

        public void RaiseNotValidRewardError()
        {
            // Any invalid reward leads to a generic error whose callback restarts the application.
            ThrowError((Error.GenericError.WithCallBack(ApplicationModel.RestartApplication)), true);
        }
        
        public void OpenJackpotRewardCollectPopup(
            string rewardModelPrefabPath, 
            string jackpotUiPrefabPath, 
            string rewardAnimatorPath,
            string rewardModelMeshAnimatorPath)
        {
            // Bundles the asset paths with the collected prize so the vault popup state gets
            // everything in one payload.
            var initializer = new CashmanRewardJackpotInitializer(
                rewardModelPrefabPath, 
                jackpotUiPrefabPath, 
                rewardAnimatorPath,
                rewardModelMeshAnimatorPath,
                CollectedRewardPrize);
            
            this.Dispatch(StateMachineEvents.Triggers.ToVaultCollectPopup, initializer);
        }

        public void OnEnterState()
        {
            WalletModel.SynchronizeDisplayBalance();
        }
    }
}
