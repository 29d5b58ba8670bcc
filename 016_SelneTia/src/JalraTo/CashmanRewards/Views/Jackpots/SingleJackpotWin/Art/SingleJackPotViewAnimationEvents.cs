/*
 * Relays an animation-driven call to the assigned action, and throws if nothing has been assigned
 * yet.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views.Jackpots.SingleJackpotWin.Art
{
    using System;
    using UnityEngine;

    public class SingleJackPotViewAnimationEvents : MonoBehaviour
    {
        public Action RewardValueTextAppearsAction;

        public void RewardValueTextAppears()
        {
            if (RewardValueTextAppearsAction == null)
            {
                throw new Exception(this + " RewardValueTextAppearsAction has not been assigned.");
            }
            RewardValueTextAppearsAction();
        }
    }
}
