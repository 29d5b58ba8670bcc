/*
 * Presenter for the season popup. It exposes every album known to CollectablesModel and re-enables
 * UI input each time its state is entered; it holds no state of its own.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.Boxes;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables {
    public class SeasonPopupPresenter : BaseCollectablesPopupPresenter {
        public IEnumerable<IAlbum> Albums {
            // Returns the model's collection as it is, not a copy.
            get { return CollectablesModel.Albums; }
        }

        #region State callbacks
        public override void OnEnterState() {
            base.OnEnterState();
            ApplicationModel.EnableUI();
        }
        #endregion
    }
}
