/*
 * Immutable payload that pairs a set with a ReturnToAlbum flag; both are fixed at construction and
 * exposed read-only.
 */
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads.Impl
{
    public class SetPreloaderPayload : ISetPreloaderPayload
    {
        private readonly ISet _set;
        private readonly bool _returnToAlbum;
        
        public SetPreloaderPayload(ISet set, bool returnToAlbum)
        {
            _set = set;
            _returnToAlbum = returnToAlbum;
        }

        public ISet Set
        {
            get { return _set; }
        }

        public bool ReturnToAlbum
        {
            get { return _returnToAlbum; }
        }
    }
}
