/*
 * Contract for looking up level definitions by number: one at a time, across a start-to-end range,
 * or as a read-only list of every level.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Level
{
    public interface ILevelModel : IModel
    {
        IEnumerable<ILevel> GetLevels(long startLevelNumber, long endLevelNumber);
        bool TryGetLevel(long levelNumber, out ILevel result);
        bool HasLevel(long levelNumber);
        ReadOnlyCollection<ILevel> GetLevelsAsReadOnly();
    }
}
