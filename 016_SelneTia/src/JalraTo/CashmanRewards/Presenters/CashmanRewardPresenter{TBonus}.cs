/*
 * Collects a reward bonus through a subclass's reward model, then shows the win either by
 * dispatching the vault collect popup or by raising the wallet's display balance.
 * GetAndCacheLastWinWasVault freezes whether the win went to the vault and from which source;
 * while that cache is held, LastWinWasVault and LastCoinReward read the cached flag and the stored
 * coins instead of the model. DisplayWin ends by dropping the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using CashmanRewardMultiplierLevel = SelneTia.JalraTo.Mvp.Models.Rewards.CashmanRewardMultiplierLevel;
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Messages;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    /// <summary>
    /// One row of the reward breakdown: a label such as "x2" and the coins shown for that level.
    /// </summary>
    public class CashmanRewardBand
    {
        public readonly string Multiplier;
        public readonly long Coins;

        public CashmanRewardBand( string multiplier, long coins )
        {
            Multiplier = multiplier;
            Coins = coins;
        }
    }

    public abstract class CashmanRewardPresenter<TBonus> : PresenterBehaviour where TBonus : class, IRewardBonus
    {
        private bool _hasLastVaultWinCache;
        private bool _lastVaultWasWinCachedValue;
        private VaultCollectionSource _vaultCollectionSource;
        private Action _onCollectComplete;
        private long _coinsCollected;

        protected CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get< CashmanRewardsModel >(); }
        }

        protected WalletModel WalletModel
        {
            get { return Locator.Get<WalletModel>(); }
        }

        public bool LastWinWasVault
        {
            get { return _hasLastVaultWinCache ? _lastVaultWasWinCachedValue : RewardModel.LastWinWasVault; }
        }

        public BindableProperty<TBonus> Bonus
        {
            get { return RewardModel.Bonus; }
        }
        protected abstract CashmanReward<TBonus> RewardModel { get; }

        public long LastCoinReward
        {
            get { return _hasLastVaultWinCache ? _coinsCollected : RewardModel.LastCoinReward; }
        }

        void OnDestroy()
        {
            InvalidateLambdas();
        } 

        public void CollectBonus( Action onCollectComplete, Action onCollectionFailed )
        {
            // Kept in a field so OnBonusCollected can call it once and then clear it.
            _onCollectComplete = onCollectComplete;
            RewardModel.CollectBonus().
                Then( this.Lambda< IBonusesCollectedData >( OnBonusCollected ) ).
                Fail( this.Lambda< Exception >( error => ThrowError( Error.InvalidBonus.WithCallBack( onCollectionFailed ) ) ) );
        }

        private void OnBonusCollected( IBonusesCollectedData data )
        {
            // Stored so DisplayWin credits the wallet with this amount after the collection has
            // finished.
            _coinsCollected = LastCoinReward;
            _onCollectComplete();
            _onCollectComplete = null;
        }

        public void DisplayWin( )
        {
            if ( LastWinWasVault )
            {
                UnityEngine.Debug.Log( GetType().Name + "::DisplayWin [VAULT]" );
                Dispatch( StateMachineEvents.Triggers.ToVaultCollectPopup, new JalraTo.Core.Tuple< VaultCollectionSource, long >( _vaultCollectionSource, LastCoinReward ) );
            }
            else
            {
                UnityEngine.Debug.Log( GetType().Name + "::DisplayWin [COINS]" );
                WalletModel.IncrementDisplayBalance( _coinsCollected );
            }
            // Dropped after either branch, so later reads go back to the model.
            ResetCachedVaultInfo();
        }

        /// <summary>
        /// Scales the reward by each achieved level over the last level's multiplier, so the last
        /// level gets the full amount. For example, levels 1, 2 and 4 with a reward of 400 give
        /// bands of 100, 200 and 400. An empty list makes Last throw.
        /// </summary>
        public List< CashmanRewardBand > GetRewardBands( )
        {
            List< CashmanRewardMultiplierLevel > multiplierLevelsAchieved = RewardsModel.RewardMultiplier.MultiplierLevelsAchieved;
            double maxMultiplier = Convert.ToDouble( multiplierLevelsAchieved.Last().Multiplier );
            return multiplierLevelsAchieved.ConvertAll( level => new CashmanRewardBand( "x" + level.Multiplier.ToString(),
                Convert.ToInt64( Convert.ToDouble( LastCoinReward ) * Convert.ToDouble( level.Multiplier ) / maxMultiplier ) ) );
        }

        public bool GetAndCacheLastWinWasVault( VaultCollectionSource source )
        {
            // The value is read before the flag is set, so it comes from the model unless a cache
            // is already held.
            _vaultCollectionSource = source;
            _lastVaultWasWinCachedValue = LastWinWasVault;
            _hasLastVaultWinCache = true;
            return _lastVaultWasWinCachedValue;
        }

        private void ResetCachedVaultInfo()
        {
            _hasLastVaultWinCache = false;
        }
    }
}
