/*
 * Daily reward popup view that has no collect animation.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Control.Views.Concrete
{
    [RequireComponent(typeof(DailyRewardPresenter))]
    public class DailyRewardView : CashmanRewardView<DailyRewardPresenter,IDailyRewardBonus>
    {
        /// <summary>
        /// On successful collection it shows the win through the presenter and unlocks the popup at
        /// once.
        /// </summary>
        protected override void PlayCollectAnimation()
        {
            Presenter.DisplayWin();
            CollectionFinished();
        }
    }
}
