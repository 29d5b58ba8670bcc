using System.Collections.Generic;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Mvp.Models.Loyalty.Impl;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class LoyaltyModelDebugCommand : DebugCommand
    {
        /// <summary>
        /// Supplies the console's suggestions by level name. It is referenced by name in an
        /// Autocomplete attribute below, so renaming it breaks that link.
        /// </summary>
        IEnumerable<string> LoyaltyLevelsAutocomplete()
        {
            var list = new List<string>();

            // The model is resolved each time suggestions are requested.
            var model = Get<LoyaltyModel>();
            var levels = model.Levels;
            foreach (ILoyaltyLevel level in levels)
            {
                list.Add(level.Name);
            }

            return list;
        }

        /// <summary>
        /// Handlers may be private; the console finds them through the CommandHandler attribute.
        /// </summary>
        [CommandHandler(Group = "Loyalty", Description = "Loyalty Enable Command")]
        private void LoyaltyEnableCommand([Autocomplete(typeof (DebugCommand), "BooleanAutocomplete")] string isEnabled)
        {
            switch (isEnabled)
            {
                case "true":
                    break;
                case "false":
                    break;
            }
        }

        [CommandHandler(Group = "Loyalty", Description = "Loyalty Level Command")]
        private void LoyaltyLevelCommand([Autocomplete(typeof (DebugCommand), "LoyaltyLevelsAutocomplete")] string levelChanged)
        {
            // Matching is exact and case-sensitive; any other string falls through with no effect.
            switch (levelChanged)
            {
                case "member":
                    break;
                case "bronze":
                    break;
                case "silver":
                    break;
                case "gold":
                    break;
                case "platinum":
                    break;
            }
        }

        /// <summary>
        /// Same method name as the string overload above; C# tells them apart by parameter type.
        /// </summary>
        [CommandHandler(Group = "Loyalty", Description = "Loyalty Progress Command")]
        private void LoyaltyLevelCommand(int progress)
        {
        }
    }
}
