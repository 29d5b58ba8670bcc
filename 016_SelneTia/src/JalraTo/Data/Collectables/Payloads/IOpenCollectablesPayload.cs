/*
 * Album payload that also says whether to open at the album or the inventory.
 */
namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public interface IOpenCollectablesPayload : IAlbumViewPayload
    {
        CollectablesViewLocation OpenLocation { get; }
    }
}
