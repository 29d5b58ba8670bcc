/*
 * Drives a numeric alert from the collectables model's unopened box count, reading the value
 * directly from the model and publishing again whenever that count changes.
 */
using SelneTia.JalraTo.Mvp.Models.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Alerts
{
    /// <summary>
    /// Alert Feature presenter for monitoring collectables box count that can be opened  
    /// </summary>
    public class TotalBoxesCountAlertPresenter : NumericAlertPresenter<long>
    {
        private ICashmanCollectablesModel CollectablesModel { get { return Locator.Get<ICashmanCollectablesModel>(); } }

        protected override long CurrentValue { get { return CollectablesModel.CurrentUnopenedBoxesCount.Value; } }

        protected override void LifeCycleSubscribe()
        {
            CollectablesModel.CurrentUnopenedBoxesCount.OnChange += OnBoxesUpdated;
        }

        protected override void LifeCycleUnsubscribe()
        {
            CollectablesModel.CurrentUnopenedBoxesCount.OnChange -= OnBoxesUpdated;
        }

        /// <summary>
        /// The new count argument is not used: Publish rereads CurrentValue from the model.
        /// </summary>
        private void OnBoxesUpdated(long boxCount)
        {
            var album = CollectablesModel.CurrentAlbum.Value;

            // Changes that arrive while no current album is set publish nothing. For example, if
            // the count goes to 3 with a null album, the alert keeps its old value.
            if(album != null)
            {
                Publish();
            }
        }
    }
}
