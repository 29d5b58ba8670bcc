using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Promises;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.Jackpots
{
    /// <summary>
    /// Component responsible to show the reward of a cashman reward jackpot.
    /// </summary>
    public class CashmanRewardJackpotWonUiView : MonoBehaviour
    {
        /// <summary>
        /// Text the jackpot popup counts the prize into; it must be assigned in the prefab.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI _rewardText = null;

        public TextMeshProUGUI RewardText => _rewardText;
    }
}
