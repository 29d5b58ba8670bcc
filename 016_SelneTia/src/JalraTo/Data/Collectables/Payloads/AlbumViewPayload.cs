/*
 * Immutable payload carrying the album a view should show; OpenCollectablesPayload builds on it.
 */
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public class AlbumViewPayload : IAlbumViewPayload
    {
        private readonly IAlbum _album;

        public AlbumViewPayload(IAlbum album)
        {
            _album = album;
        }

        public IAlbum Album
        {
            get { return _album; }
        }
    }
}
