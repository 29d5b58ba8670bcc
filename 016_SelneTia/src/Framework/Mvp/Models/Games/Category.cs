/*
 * Mutable pairing of a game category with its tile configurations. Both values are set freely
 * through plain get/set properties.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Games
{
    public class Category : ICategory
    {
        private GameCategory _name;
        public GameCategory Name
        {
            get { return _name;}
            set { _name = value;}
        }

        private IEnumerable<ITileConfiguration> _tiles;
        public IEnumerable<ITileConfiguration> Tiles
        {
            get { return _tiles;}
            set { _tiles = value;}
        }

        private ITileConfiguration _currentGameTile;
    }
}
