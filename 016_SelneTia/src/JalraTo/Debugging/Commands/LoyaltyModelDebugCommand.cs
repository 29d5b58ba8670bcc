using System;
using System.Collections.Generic;
using System.Linq;
using CodeTitans.JSon;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Impl;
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
                    ShowLoyalty(isEnabled);
                    break;
                case "false":
                    ShowLoyalty(isEnabled);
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
                    MakeCurrent(levelChanged);
                    break;
                case "bronze":
                    MakeCurrent(levelChanged);
                    break;
                case "silver":
                    MakeCurrent(levelChanged);
                    break;
                case "gold":
                    MakeCurrent(levelChanged);
                    break;
                case "platinum":
                    MakeCurrent(levelChanged);
                    break;
            }
        }

        /// <summary>
        /// Same method name as the string overload above; C# tells them apart by parameter type.
        /// </summary>
        [CommandHandler(Group = "Loyalty", Description = "Loyalty Progress Command")]
        private void LoyaltyLevelCommand(int progress)
        {
            SetProgress(progress);
        }

        /// <summary>
        /// The configuration is read as the server's "show" setting is; with no levels given, the
        /// store keeps its levels and bonus table and takes only the configuration.
        /// </summary>
        private void ShowLoyalty(string show)
        {
            var configuration = new LoyaltyConfiguration();
            configuration.Read(new JSonReader().ReadAsJSonObject("{\"show\": " + show + "}"));
            GetCoreTechContext().Loyalty.LoyaltyStoreWriter.UpdateLoyaltyMetaData(configuration, new ILoyaltyLevel[0], null);
        }

        /// <summary>
        /// The served level names are capitalised; the level is made current at its first point.
        /// </summary>
        private void MakeCurrent(string levelName)
        {
            foreach (ILoyaltyLevel level in Get<LoyaltyModel>().Levels)
            {
                if (string.Equals(level.Name, levelName, StringComparison.OrdinalIgnoreCase))
                {
                    SetProgress(level.PointsToUnlock);
                }
            }
        }

        /// <summary>
        /// The levels are in ascending order of points, so the current one is the last the points
        /// unlock; points below the first level give position -1, which the manager drops.
        /// </summary>
        private void SetProgress(long points)
        {
            int position = Get<LoyaltyModel>().Levels.Count(level => level.PointsToUnlock <= points) - 1;
            GetCoreTechContext().Loyalty.LoyaltyStoreWriter.UpdateLoyaltyLevel(position, points);
        }
    }
}
