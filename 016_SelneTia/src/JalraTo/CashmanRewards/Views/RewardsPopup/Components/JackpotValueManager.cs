/*
 * Keeps a Text showing the bonus's maximum vault coin value with digit grouping. Init must run
 * first to find the Text. UpdateBonus swaps the bonus, redraws at once and starts a redraw
 * repeating every 0.05 seconds.
 */
using System;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Components
{
	public class JackpotValueManager : BasicViewBehaviour
	{
        const float RepeatRate = 0.05f;
		private Text _jackpotValue;
		private IRewardBonus _bonus;

		public void Init()
		{
			_jackpotValue = GetComponent<Text>();
			if (_jackpotValue == null) {
                throw new Exception(this + " Could not establish _jackpotValue");
			}
		}

        void OnVaultTimerTick()
        {
            _jackpotValue.text = _bonus.MaxVaultCoinValue().ToString("N0");
		}

		public void UpdateBonus(IRewardBonus bonus)
		{
			_bonus = bonus;
            OnVaultTimerTick();
            MaintainInvokation();
        }

        private void MaintainInvokation()
        {
            // Checking IsInvoking stops repeated UpdateBonus calls from stacking repeat timers.
            if (!IsInvoking("OnVaultTimerTick"))
            {
                InvokeRepeating("OnVaultTimerTick", RepeatRate, RepeatRate);
            }
        }
    }
}
