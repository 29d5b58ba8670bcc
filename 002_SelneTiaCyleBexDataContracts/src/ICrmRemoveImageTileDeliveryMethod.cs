/*
 * Delivery that removes a tile, giving the tile type parsed and raw plus a tile action id.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmRemoveImageTileDeliveryMethod: ICrmDeliveryMethod
    {
        CrmDeliveryType TileType { get; }

        string RawTileType { get; }

        string TileActionId { get; }
    }
}
