/*
 * Debug command that applies a fake level-up reward between two static levels and then fires the
 * state-machine trigger for the level-up popup.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.Framework.Mvp;
    using SelneTia.Framework.Mvp.Models.LevelUp;
    
    public class FakeLevelUpDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Static, so all instances share one value; the range is 1 to 20 unless it is changed.
        /// </summary>
        public static int DebugLevelUpFrom = 1;
        public static int DebugLevelUpTo = 20;
        /// <summary>
        /// Opens LevelUp popup with specific level up reward
        /// </summary>
        [CommandHandler(Description = "open LevelUp popup")]
        public void OpenLevelUpPopup()
        {
            var levelUpModel = Locator.Get<LevelUpModel>();
            levelUpModel.ApplyFakeReward(DebugLevelUpFrom, DebugLevelUpTo);
            this.Dispatch(StateMachineEvents.Triggers.ToLevelUpPopupDebug);
        }
    }
}
