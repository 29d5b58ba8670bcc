using System.Collections.Generic;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Presenters;
using SelneTia.Framework.Utility;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    /// <summary>
    /// Read-only view onto the multiplier levels and the current multiplier info.
    /// </summary>
    public class RewardsMultiplierPresenter : PresenterBehaviour
    {
        private CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get<CashmanRewardsModel>(); }
        }
        
        public List<CashmanRewardMultiplierLevel> MultiplierLevels
        {
            get { return RewardsModel.RewardMultiplier.Levels; }
        }

        /// <summary>
        /// Returned as the bindable property itself, so callers can subscribe to OnChange.
        /// </summary>
        public BindableProperty<IRewardMultiplierInfo> RewardMultiplierInfo
        {
            get { return RewardsModel.RewardMultiplier.RewardMultiplierInfo; }
        }

        public bool MultiplierAnimationRequired
        {
            get { return RewardsModel.MultiplierAnimationRequired; }
        }
    }
}
