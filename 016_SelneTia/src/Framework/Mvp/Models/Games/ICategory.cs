/*
 * Pairs a game category name with its tile configurations.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Games
{
    public interface ICategory
    {
        GameCategory Name { get; }

        IEnumerable<ITileConfiguration> Tiles { get; }
    }
}
