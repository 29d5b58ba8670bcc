/*
 * Tile configuration for CRM content: tile id, name and image, a maximum CRM count and a scroll
 * interval.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmTileConfiguration : ITileConfiguration
    {
        string CrmTileId { get; }
        int MaxCrms { get; }
        int ScrollInterval { get; }
        string Name { get; }
        string TileImage { get; }
    }
}
