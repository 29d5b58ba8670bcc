/*
 * Shows the alert while collectables are accessible and at least one album has new items. It
 * re-evaluates whenever any season album reports item status updates.
 */
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables 
{
    public class NewItemsAlertPresenter : AlertPresenter
    {
        private ICashmanCollectablesModel CollectablesModel { get { return Locator.Get<ICashmanCollectablesModel>(); } }

        protected override bool ShouldShow
        {
            // IsFeatureAccessible short-circuits the album scan. Any returns false for an empty
            // album list, so having no albums means no alert.
            get { return CollectablesModel.IsFeatureAccessible.Value && CollectablesModel.Albums.Any(set => set.HasNewItems); }
        }

        protected override void LifeCycleSubscribe()
        {
            // Every album gets the same Publish delegate, so the matching removal in
            // LifeCycleUnsubscribe detaches it from each one.
            CollectablesModel.Season.Albums.ForEach(album => album.ItemStatusesUpdated += Publish);
        }

        protected override void LifeCycleUnsubscribe()
        {
            CollectablesModel.Season.Albums.ForEach(album => album.ItemStatusesUpdated -= Publish);
        }
    }
}
