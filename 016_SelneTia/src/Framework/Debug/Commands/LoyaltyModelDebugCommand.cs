/*
 * Debug commands for the loyalty feature, with two fixed tables of per-level values and an
 * autocomplete source for level names. The names offered to the console come from the live
 * LoyaltyModel, while the switch cases and both tables use five hard-coded names.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using System.Collections.Generic;
    using Mvp.Models.Loyalty;
    using Selderen.CommandHandlerSystem;

    public class LoyaltyModelDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Fixed progress value per level name, rising from 0 for member to 1489292 for platinum.
        /// </summary>
        private static readonly Dictionary<string, int> Progresses = new Dictionary<string, int>
        {
            {"member", 0},
            {"bronze", 8538},
            {"silver", 45044},
            {"gold", 218393},
            {"platinum", 1489292}
        };

        /// <summary>
        /// Each level's entry equals the Progresses entry of the level above it. For example,
        /// member maps to 8538, which is bronze's progress. Platinum, the top level, maps to 0.
        /// </summary>
        private static readonly Dictionary<string, int> NextLevels = new Dictionary<string, int>
        {
            {"member", 8538},
            {"bronze", 45044},
            {"silver", 218393},
            {"gold", 1489292},
            {"platinum", 0}
        };

        /// <summary>
        /// Builds the list of level names from LoyaltyModel.Levels.Value, in model order. The
        /// method name matches the string given in the Autocomplete attribute below. An empty
        /// Levels collection yields an empty list.
        /// </summary>
        private IEnumerable<string> LoyaltyLevelsAutocomplete()
        {
            var levelsSummary = new List<string>();
            var loyaltyLevels = Locator.Get<LoyaltyModel>().Levels.Value;

            foreach (var level in loyaltyLevels)
            {
                levelsSummary.Add(level.Name);
            }

            return levelsSummary;
        }

        /// <summary>
        /// Takes the flag as text offered by the BooleanAutocomplete source. A string switch
        /// compares case-sensitively, so only the exact strings true and false match a case.
        /// </summary>
        [CommandHandler(Description = "Loyalty Enable Command")]
        private void LoyaltyEnableCommand([Autocomplete(typeof(DebugBehaviour), "BooleanAutocomplete")] string isEnabled)
        {
            switch (isEnabled)
            {
                case "true":
                    break;
                case "false":
                    break;
            }
        }


        [CommandHandler(Description = "Loyalty Level Command")]
        private void LoyaltyLevelCommand([Autocomplete(typeof(DebugBehaviour), "LoyaltyLevelsAutocomplete")] string levelChanged)
        {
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
        /// Shares the name LoyaltyLevelCommand with the string overload above. C# overload
        /// resolution tells the two apart by the int parameter.
        /// </summary>
        [CommandHandler(Description = "Loyalty Progress Command")]
        private void LoyaltyLevelCommand(int progress)
        {
        }
    }
}
