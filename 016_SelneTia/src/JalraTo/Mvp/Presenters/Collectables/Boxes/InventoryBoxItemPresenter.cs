/*
 * Presenter for one box in the box inventory. It keeps the album and tier given to
 * SetAlbumAndBoxTier, offers a lazily built box factory, dispatches the open-box trigger with a
 * payload marked as coming from the inventory, and raises the generic collectables error when its
 * view fails to load.
 */
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Collectables;
using SelneTia.Framework.Mvp.Models.Errors;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes
{
    public class InventoryBoxItemPresenter : PresenterBehaviour
    {
        private IBoxTier _boxTier;
        private CollectablesBoxesFactory _boxesFactory;
        public IBoxTier BoxTier => _boxTier;

        /// <summary>
        /// Built on first read with async off and caching at its default, then reused for later
        /// reads.
        /// </summary>
        public CollectablesBoxesFactory BoxesFactory =>
                _boxesFactory ?? (_boxesFactory = new CollectablesBoxesFactory(CollectablesModel, AssetModel, false));


        public ICashmanCollectablesModel CollectablesModel => Locator.Get<ICashmanCollectablesModel>();
        private IAlbum _album;

        public void SetAlbumAndBoxTier(IAlbum album, IBoxTier boxTier)
        {
            _boxTier = boxTier;
            _album = album;
        }

        /// <summary>
        /// SetAlbumAndBoxTier must be called first, otherwise the payload carries null album and
        /// tier.
        /// </summary>
        public void GoToOpenBox()
        {
            Dispatch(StateMachineEvents.Triggers.ToCollectablesOpenBox, new OpenBoxPayload(_album, _boxTier, CollectablesOpenBoxLocationType.FromBoxInventory));
        }

        public void ReportViewLoadFailed()
        {
            ThrowError(CollectablesErrorModel.GenericCollectablesError, true);
        }
    }
}
