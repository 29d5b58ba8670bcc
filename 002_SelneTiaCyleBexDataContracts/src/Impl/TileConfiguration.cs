/*
 * Base for tile types that maps the required tile_size code to the TileSize enum; subclasses such
 * as GameTileConfiguration call this Read before reading their own keys.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal abstract class TileConfiguration : ITileConfiguration, IJSonReadable
    {
        public TileSize TileSize { get; private set; }

        public virtual void Read(IJSonObject input)
        {
            // Matching is exact, so "Small" gives Unknown. Returning and breaking both end the
            // method here, since nothing follows the switch.
            switch (input["tile_size"].StringValue)
            {
                case "small":
                    // Fully qualified because the property and the enum share the name TileSize.
                    TileSize = SelneTia.CyleBex.DataContracts.TileSize.Small;
                    return;
                case "tall":
                    TileSize = SelneTia.CyleBex.DataContracts.TileSize.Tall;
                    return;
                case "huge":
                    TileSize = SelneTia.CyleBex.DataContracts.TileSize.Huge;
                    return;
                case "wide":
                    TileSize = SelneTia.CyleBex.DataContracts.TileSize.Wide;
                    return;
                case "none":
                    TileSize = SelneTia.CyleBex.DataContracts.TileSize.None;
                    break;
                default:
                    TileSize = SelneTia.CyleBex.DataContracts.TileSize.Unknown;
                    break;
            }
        }
    }
}
