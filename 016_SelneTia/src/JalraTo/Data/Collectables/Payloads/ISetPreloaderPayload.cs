/*
 * Payload naming the set to preload and whether to return to the album.
 */
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public interface ISetPreloaderPayload
    {
        ISet Set { get; }
        bool ReturnToAlbum { get; }
    }
}
