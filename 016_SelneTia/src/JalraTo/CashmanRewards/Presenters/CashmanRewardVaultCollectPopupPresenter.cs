/*
 * Presenter for the vault collection popup. The state machine gives it a source and a coin total,
 * and it splits that total into one band per multiplier level the player has reached.
 * OnInitializeState must run first because the other members read the stored values, and it then
 * raises OnLoadView so the view can build itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.StateMachine;
using SelneTia.JalraTo.Core;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using CashmanRewardMultiplierLevel = SelneTia.JalraTo.Mvp.Models.Rewards.CashmanRewardMultiplierLevel;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class CashmanRewardVaultCollectPopupPresenter : PresenterBehaviour, IInitializeStateHandler< JalraTo.Core.Tuple<VaultCollectionSource, long> >
    {
        private VaultCollectionSource _vaultCollectionSource;
        private long _coinsCollected;

        public event Action OnLoadView;

        private CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get< CashmanRewardsModel >(); }
        }

        public VaultCollectionSource CollectionSource
        {
            get { return _vaultCollectionSource; }
        }

        public void DisplayWinBalanceAndClosePopup()
        {
            long coinsWon = _coinsCollected;
            // The displayed balance is raised before going back, so the popup closes on the
            // updated figure.
            Locator.Get<WalletModel>().IncrementDisplayBalance( coinsWon );
            this.Back<StateMachineEvents.Triggers>();
        }

        /// <summary>
        /// Each band is the reward scaled by its level's share of the highest reached multiplier.
        /// With reward 3000 and levels x1, x1.5, x2 the bands are 1500, 2250 and 3000.
        /// </summary>
        public List<CashmanRewardBand> GetRewardBands(VaultCollectionSource collectionSource)
        {
            long reward = _coinsCollected;
            List< CashmanRewardMultiplierLevel > multiplierLevelsAchieved = RewardsModel.RewardMultiplier.MultiplierLevelsAchieved;
            // The last achieved level is taken as the largest, which relies on the levels being in
            // rising order.
            double maxMultiplier = Convert.ToDouble( multiplierLevelsAchieved.Last().Multiplier );
            return multiplierLevelsAchieved.ConvertAll( level => new CashmanRewardBand( "x" + level.Multiplier.ToString(),
                Convert.ToInt64( Convert.ToDouble( reward ) * Convert.ToDouble( level.Multiplier ) / maxMultiplier ) ) );
        }

        public void OnInitializeState( JalraTo.Core.Tuple< VaultCollectionSource, long > payload )
        {
            _vaultCollectionSource = payload.First;
            _coinsCollected = payload.Second;
            // Raised only after both fields are set, so listeners can read them right away.
            ExecuteAction( OnLoadView );
        }
    }
}
