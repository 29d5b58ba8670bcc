/*
 * Keeps the level table pushed through the router, sorted by level number, and answers range and
 * lookup queries on it. Lookups turn a level number into a list index by subtracting the lowest
 * level number, which needs the numbers to be contiguous. Each experience change asks the server
 * for levels again if the level five above the player's is not loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.Framework.Mvp.Models.Level.Impl
{
    public class LevelModel : Model, ILevelModel
    {
        private readonly GameUpdateRequest LevelRequest = new GameUpdateRequest { Levels = true };

        /// <summary>
        /// How many levels ahead of the player must be loaded; for example, with levels 1 to 20
        /// loaded, reaching level 16 asks for 21, which is missing, so a level update is requested.
        /// </summary>
        private int LevelBuffer = 5;

        private List<ILevel> _levels = new List<ILevel>();
        private ILevel MinLevel { get { return _levels[0]; } }
        private ILevel MaxLevel { get { return _levels[_levels.Count - 1]; } }

        public ReadOnlyCollection<ILevel> GetLevelsAsReadOnly()
        {
            return _levels.AsReadOnly();
        }

        protected override void Initialize()
        {
            var userModel = Get<IUserModel>();
            userModel.UserExperience.OnChange += OnLevelChanged;

            CoreTechContext.Router.Subscribe<IEnumerable<ILevel>>(OnLevelData);
        }

        protected override void Dispose()
        {
            var userModel = Get<IUserModel>();
            userModel.UserExperience.OnChange -= OnLevelChanged;

            CoreTechContext.Router.Unsubscribe<IEnumerable<ILevel>>(OnLevelData);
        }

        private void OnLevelData(IEnumerable<ILevel> levels)
        {
            // Replaces the whole table with the new data rather than merging.
            _levels = levels.OrderBy(level => level.Number).ToList();
        }

        private void OnLevelChanged(IPlayerExperience playerExperience)
        {
            if (!HasLevel(playerExperience.Level + LevelBuffer))
            {
                RequestLevels();
            }
        }
        
        private void RequestLevels()
        {
            CoreTechContext.Atlas.GameUpdateCall(LevelRequest);
        }

        public IEnumerable<ILevel> GetLevels(long startLevelNumber, long endLevelNumber)
        {
            // GetLevels is an iterator, so this clamping runs on first enumeration, and MinLevel
            // needs a non-empty table then. A start above the end yields nothing.
            startLevelNumber = Math.Max(startLevelNumber, MinLevel.Number);
            endLevelNumber = Math.Min(endLevelNumber, MaxLevel.Number);

            for (long i = startLevelNumber; i <= endLevelNumber; i++)
            {
                yield return GetLevel(i);
            }
        }

        public bool HasLevel(long levelNumber)
        {
            /*
             * It is assumed that our level list is sorted.
             * Therefore, we only need to check the min and max values to determine if a result can be found.
             */
            return _levels.Any() && MinLevel.Number <= levelNumber &&  levelNumber <= MaxLevel.Number; 
        }

        public bool HasLevelWithExperience(long experience)
        {
            // Compares with the XP of the first and last levels only, so it relies on XP rising
            // with level number.
            return _levels.Any() && MinLevel.Xp <= experience &&  experience <= MaxLevel.Xp; 
        }

        public bool TryGetLevel(long levelNumber, out ILevel result)
        {
            if (!HasLevel(levelNumber))
            {
                result = null;
                return false;
            }

            result = GetLevel(levelNumber);
            return true;
        }

        private ILevel GetLevel(long levelNumber)
        {
            // Example: with levels 1 to 50, level 10 maps to index 10 - 1 = 9.
            return _levels[(int)(levelNumber - MinLevel.Number)];
        }
    }
}
