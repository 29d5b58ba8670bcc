/*
 * Album payload that also says where in the collectables view to open; it defaults to the album
 * location when no location is passed.
 */
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public sealed class OpenCollectablesPayload : AlbumViewPayload, IOpenCollectablesPayload
    {
        private readonly CollectablesViewLocation _openLocation;

        public OpenCollectablesPayload(IAlbum album, CollectablesViewLocation openLocation = CollectablesViewLocation.Album)
            : base(album)
        {
            _openLocation = openLocation;
        }

        public CollectablesViewLocation OpenLocation
        {
            get
            {
                return _openLocation;
            }
        }
    }
}
