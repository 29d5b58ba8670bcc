/*
 * Console commands that log loyalty state: the enabled and pending-level-up flags, the progress
 * percentage, and the names of the previous, current and next levels. Each level property is read
 * for a null check and then read again for its Name. A null level is logged as an info message,
 * and the message differs by level: no previous level, a problem getting the current level, or the
 * maximum level reached.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Loyalty;
using Selderen.CommandHandlerSystem;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class LoyaltyModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Loyalty", Description = "Is Loyalty Enabled")]
        public void PrintIsEnabled()
        {
            Log.Info(Name, "IsEnabled: {0}", Get<ILoyaltyModel>().IsEnabled);
        }

        [CommandHandler(Group = "Loyalty", Description = "Is a loyalty level up pending")]
        public void PrintIsPendingLevelUp()
        {
            Log.Info(Name, "IsPendingLevelUp: {0}", Get<ILoyaltyModel>().IsPendingLevelUp);
        }

        [CommandHandler(Group = "Loyalty", Description = "Log the percentage until the next loyalty level")]
        public void PrintPercentToNextLevel()
        {
            // The value is logged as the model returns it, with no scaling or formatting here.
            Log.Info(Name, "PercentToNextLevel: {0}", Get<ILoyaltyModel>().PercentToNextLevel);
        }

        [CommandHandler(Group = "Loyalty", Description = "Log the previous loyalty level")]
        public void PrintPreviousLevel()
        {
            // A null PreviousLevel is treated as the normal state of having no earlier level, so
            // it goes to info and not to warn.
            if (Get<ILoyaltyModel>().PreviousLevel != null)
            {
                Log.Info(Name, "PreviousLevel: {0}", Get<ILoyaltyModel>().PreviousLevel.Name);
            }
            else
            {
                Log.Info(Name, "PreviousLevel: There is no previous level!");
            }
        }

        [CommandHandler(Group = "Loyalty", Description = "Log the current loyalty level")]
        public void PrintCurrentLevel()
        {
            // A null CurrentLevel is reported as a problem, but it is still logged at info level.
            if (Get<ILoyaltyModel>().CurrentLevel != null)
            {
                Log.Info(Name, "CurrentLevel: {0}", Get<ILoyaltyModel>().CurrentLevel.Name);
            }
            else
            {
                Log.Info(Name, "There was an issue getting the current level!");
            }
        }

        [CommandHandler(Group = "Loyalty", Description = "Log the next loyalty level")]
        public void PrintNextLevel()
        {
            // A null NextLevel is read as the user being at the top level.
            if (Get<ILoyaltyModel>().NextLevel != null)
            {
                Log.Info(Name, "NextLevel: {0}", Get<ILoyaltyModel>().NextLevel.Name);
            }
            else
            {
                Log.Info(Name, "NextLevel: You have reached the max level!");
            }
        }
    }
}
