/*
 * Immutable payload for opening a box: the album, the box tier and the location type recorded as
 * its source, all fixed at construction.
 */
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public class OpenBoxPayload : IOpenBoxPayload
    {
        private readonly IAlbum _album;
        private readonly IBoxTier _boxTier;
        /// <summary>
        /// The source type comes from the analytics models namespace.
        /// </summary>
        private readonly CollectablesOpenBoxLocationType _source;

        public OpenBoxPayload(IAlbum album, IBoxTier boxTier, CollectablesOpenBoxLocationType source)
        {
            _album = album;
            _boxTier = boxTier;
            _source = source;
        }

        public IAlbum Album
        {
            get { return _album; }
        }

        public IBoxTier BoxTier
        {
            get
            {
                return _boxTier;
            }
        }

        public CollectablesOpenBoxLocationType Source
        {
            get
            {
                return _source;
            }
        }
    }
}
