/*
 * Shows a bonus's maximum vault coin value in the attached text field. A scheduler coroutine
 * reformats it every repeatRate seconds, so the shown value follows changes in the bonus. Nothing
 * is written until UpdateBonus supplies a bonus.
 */
using System.Collections;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using TMPro;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class JackpotValueDisplay : MonoBehaviour
    {
        [SerializeField]
        private float repeatRate = .25f;

        private IRewardBonus bonus;
        private TextMeshProUGUI jackpotValueTextField;
        private IEnumerator _updateCoroutine;

        /// <summary>
        /// Looks up the text component on first use. RequireComponent guarantees it exists.
        /// </summary>
        private TextMeshProUGUI JackpotValueTextField
        {
            get
            {
                if (jackpotValueTextField == null)
                {
                    jackpotValueTextField = GetComponent<TextMeshProUGUI>();
                }

                return jackpotValueTextField;
            }
        }

        private void Awake()
        {
            // The handle is kept so OnDestroy can stop this loop in the same scheduler group.
            _updateCoroutine = SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(TickVaultTimer(), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        private void OnDestroy()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(_updateCoroutine, CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        private IEnumerator TickVaultTimer()
        {
            while (true)
            {
                if (bonus != null) 
                {
                    // "N0" adds group separators and drops decimals, using the current culture;
                    // 1234567 becomes "1,234,567" under en-US.
                    JackpotValueTextField.text = bonus.MaxVaultCoinValue().ToString("N0");
                }

                yield return new WaitForSeconds(repeatRate);
            }
        }

        public void UpdateBonus(IRewardBonus bonus)
        {
            this.bonus = bonus;
            // Writes the value at once so the field does not wait up to one repeatRate for the
            // first tick.
            JackpotValueTextField.text = bonus.MaxVaultCoinValue().ToString("N0");
        }
    }
}
