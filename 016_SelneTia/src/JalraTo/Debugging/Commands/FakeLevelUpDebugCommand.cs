/*
 * Moves the player ahead by NumLevelsToLevelUp levels by overwriting the user's experience with
 * the target level's XP and number, then starts the level-up animation and hides the debug
 * console.
 */
using JalraTo.Mvp.Models.LevelUp;
using Selderen.CommandHandlerSystem;
using Selderen.Console;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Mvp.Models.Level;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class FakeLevelUpDebugCommand : DebugCommand
    {
        /// <summary>
        /// Static, so one value serves every instance. At 1, a player on level 7 is sent to level
        /// 8.
        /// </summary>
        public static int NumLevelsToLevelUp = 1;

        [CommandHandler(Group = "Level Up", Description = "Level Up")]
        public void LevelUp()
        {
            var userModel = Get<IUserModel>();
            var levelModel = Get<ILevelModel>();
            var levelUpModel = Get<ICashmanLevelUpModel>();
            // The cast throws if UserExperience is not a MutableBindableProperty.
            var userExperience = (MutableBindableProperty<IPlayerExperience>)userModel.UserExperience;

            ILevel nextLevel;
            levelModel.TryGetLevel(userModel.UserExperience.Value.Level + NumLevelsToLevelUp, out nextLevel);

            if (nextLevel != null)
            {
                userExperience.Set(new FakePlayerExperience(nextLevel.Xp, (int)nextLevel.Number));
                levelUpModel.StartLevelUpAnimation();
            }

            // This runs even when no target level was found.
            DebugConsole.IsVisible = false;
        }

        private class FakePlayerExperience : IPlayerExperience
        {
            public FakePlayerExperience(long xp, int level)
            {
                Xp = xp;
                Level = level;
            }

            public long Xp { get; private set; }
            public int Level { get; private set; }
        }
    }
}
