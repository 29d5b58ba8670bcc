/*
 * Tile sizes numbered from Unknown 0 through Wide 4; None is pinned to 5 and keeps that value even
 * if members are added before it.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum TileSize
    {
        Unknown,
        Small,
        Tall,
        Huge,
        Wide,
        None = 5
    }
}
