/*
 * Holds the album passed to SetAlbum and, when ShowSetsForAlbum is called, dispatches the
 * transition to the collectables set state with that album as payload.
 */
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Albums
{
    public class AlbumItemPresenter : PresenterBehaviour
    {
        private IAlbum _album;
        public IAlbum Album
        {
            get { return _album; }
        }
    
        public void SetAlbum(IAlbum album)
        {
            _album = album;
        }

        public void ShowSetsForAlbum() {
            Dispatch(StateMachineEvents.Triggers.ToCollectablesSet, _album);
        }
    }
}
