/*
 * Passes an animation-triggered RewardValueTextAppears call on to the RewardValueTextAppearsAction
 * delegate through the Call extension, so a popup view can react when the reward value text is due
 * to appear.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.Jackpots.SingleJackpotWin.Art
{
    public class InGameJackpotWinPopupAnimationEvents : MonoBehaviour
    {
        public Action RewardValueTextAppearsAction;

        public void RewardValueTextAppears()
        {
            RewardValueTextAppearsAction.Call();
        }
    }
}
