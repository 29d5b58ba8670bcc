using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    /// <summary>
    /// ICategory is responsible for wrapping <see cref="ICategoryConfiguration"/> to
    /// exposure conveniences regarding tiles (i.e. <see cref="IGameTile"/> and <see cref="ICrmTileConfiguration"/> respectively)
    /// </summary>
    public interface ICategory
    {
        GameCategory Name { get; }
        /// <summary>
        /// Tiles may hold both game tiles and CRM tiles, because both are ITileConfiguration.
        /// </summary>
        IEnumerable<ITileConfiguration> Tiles { get; }
    }
}
