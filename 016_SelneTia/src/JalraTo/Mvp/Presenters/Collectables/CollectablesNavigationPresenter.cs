/*
 * Shared navigation into the collectables feature: before queuing anything it disables restart,
 * pauses game tile bundle loading, raises collectable bundles to high priority and clears the tile
 * download analytics, then adds an OpenCollectablesFeatureAction for the album view under the
 * subclass's priority and logs the button click with the current season.
 */
using SelneTia.JalraTo.Data.Collectables;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Collectables;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public abstract class CollectablesNavigationPresenter : PresenterBehaviour
    {
        /// <summary>
        /// Supplied by each subclass and passed as the priority of the queued open-feature action,
        /// so game and lobby entry points can be ordered differently in the actions model.
        /// </summary>
        protected abstract int NavigationActionPriority { get; }

        private ActionsModel ActionsModel
        {
            get { return Locator.Get<ActionsModel>(); }
        }
        
        protected ICashmanCollectablesModel CollectablesModel
        {
            get { return Locator.Get<ICashmanCollectablesModel>(); }
        }

        public BindableProperty<bool> IsFeatureAccessible
        {
            get { return CollectablesModel.IsFeatureAccessible; }
        }

        public virtual void NavigateToCollectables()
        {
            ApplicationModel.DisableRestart();
            
            AssetModel.SetPaused(true, AssetBundleCategory.GameTile);
            AssetModel.SetPriorityOrder(PriorityOrderEnum.High, AssetBundleCategory.Collectable, true);

            AnalyticsModel.DownloadTilesAnalytics.Clear();

            var action = new OpenCollectablesFeatureAction(CollectablesViewLocation.Album, NavigationActionPriority);
            ActionsModel.AddActionUnique(action, "NavigateToCollectables");
            
            AnalyticsModel.LogCollectablesButtonClicked(CollectablesModel.Season);
        }
    }
}
