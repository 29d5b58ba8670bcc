/*
 * Instant reward popup view; RequireComponent makes Unity add an InstantRewardPresenter alongside
 * it.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Control.Views.Concrete
{
    [RequireComponent(typeof (InstantRewardPresenter))]
    public class InstantRewardView : GenericRewardView<IInstantRewardBonus>
    {
        /// <summary>
        /// Reports the instant reward as the source of vault collections.
        /// </summary>
        override protected VaultCollectionSource VaultSourceType
        {
            get { return VaultCollectionSource.INSTANT_REWARD; }
        }
    }
}
