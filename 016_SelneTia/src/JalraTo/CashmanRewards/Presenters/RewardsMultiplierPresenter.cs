/*
 * Exposes the reward multiplier data held by the rewards model: the level list, the bindable
 * multiplier info and the flag saying whether the multiplier animation should play. It also packs
 * three inspector-set fields into the payload that the multiplier bar view reads when it starts.
 */
using System.Collections.Generic;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using CashmanRewardMultiplierLevel = SelneTia.JalraTo.Mvp.Models.Rewards.CashmanRewardMultiplierLevel;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Presenters;
using SelneTia.Framework.Utility;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class RewardsMultiplierPresenter : Mvp.Presenters.PresenterBehaviour
    {
        /// <summary>
        /// These three values are set per prefab in the inspector and only reach the view through
        /// MultiplierViewInitializePayload.
        /// </summary>
        [SerializeField] private bool _willAnimationDrain;
        [SerializeField] private string _multiplierBarGameObjectId;
        [SerializeField] private string[] _multiplierBarBehaviourPrefabsPaths;

        private CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get<CashmanRewardsModel>(); }
        }
        
        public List<CashmanRewardMultiplierLevel> MultiplierLevels
        {
            get { return RewardsModel.RewardMultiplier.Levels; }
        }

        public BindableProperty<IRewardMultiplierInfo> RewardMultiplierInfo
        {
            // Returns the model's bindable itself, not a copy of its value, so callers can read
            // Value or subscribe to OnChange.
            get { return RewardsModel.RewardMultiplier.RewardMultiplierInfo; }
        }

        public bool MultiplierAnimationRequired
        {
            get { return RewardsModel.MultiplierAnimationRequired; }
        }

        /// <summary>
        /// How this presenter's multiplier bar starts, as set on the bar's prefab: whether it
        /// drains, its object id and the behaviour prefabs to add (null for none).
        /// </summary>
        public IMultiplierInitializePayload MultiplierViewInitializePayload
        {
            // A new payload is built on every read.
            get { return new MultiplierInitializePayload(_willAnimationDrain, _multiplierBarGameObjectId, _multiplierBarBehaviourPrefabsPaths); }
        }
    }
}
