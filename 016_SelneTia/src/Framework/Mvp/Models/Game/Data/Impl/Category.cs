/*
 * Plain data holder that pairs a game category name with its tile configurations; both properties
 * can be set freely and start null.
 */
using System.Collections.Generic;
using SelneTia.CyleBex;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Data.Impl
{
	public class Category: ICategory
    {
        public Category () {}

        public GameCategory Name { get; set; }
        public IEnumerable<ITileConfiguration> Tiles { get; set; }
    }
}
