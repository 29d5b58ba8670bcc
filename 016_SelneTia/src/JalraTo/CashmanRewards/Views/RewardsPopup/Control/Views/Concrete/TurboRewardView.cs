/*
 * Turbo reward popup view; RequireComponent makes Unity add a TurboRewardPresenter alongside it.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Control.Views.Concrete
{
    [RequireComponent(typeof (TurboRewardPresenter))]
    public class TurboRewardView : GenericRewardView<ITurboRewardBonus>
    {
        /// <summary>
        /// Reports the turbo reward as the source of vault collections.
        /// </summary>
        override protected VaultCollectionSource VaultSourceType
        {
            get { return VaultCollectionSource.TURBO_REWARD; }
        }
    }
}
