/*
 * Payload carrying the album that a collectables view should show.
 */
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public interface IAlbumViewPayload
    {
        IAlbum Album { get; }
    }
}
