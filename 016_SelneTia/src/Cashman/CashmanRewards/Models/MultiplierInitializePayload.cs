/*
 * Carries the settings a multiplier bar needs when it starts: whether its animation drains, which
 * game object it belongs to, and the behaviour prefabs to load.
 */
using UnityEngine.UI;

namespace SelneTia.Cashman.CashmanRewards.Models
{
    public class MultiplierInitializePayload : IMultiplierInitializePayload
    {
        /// <summary>
        /// Shared prefab path that callers can pass in the paths array for the daily wheel bar.
        /// </summary>
        public static readonly string DailyWheelMultiplierBehaviourPrefabPath = "ui/View_DailyWheelMultiplierBarEffects";

        /// <summary>
        /// The prefab paths are optional; when they are left out,
        /// MultiplierBarBehaviourPrefabsPaths is null, not an empty array.
        /// </summary>
        public MultiplierInitializePayload(bool willAnimationDrain, string multiplierBarGameObjectIndentifier, string[] multiplierBarBehaviourPrefabsPaths = null)
        {
            WillAnimationDrain = willAnimationDrain;
            MultiplierBarBehaviourPrefabsPaths = multiplierBarBehaviourPrefabsPaths;
            GameObjectId = multiplierBarGameObjectIndentifier;
        }

        public bool WillAnimationDrain { get; private set; }

        public string[] MultiplierBarBehaviourPrefabsPaths { get; private set; }

        public string GameObjectId { get; private set; }
    }
}
