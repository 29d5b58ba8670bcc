namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;
    using Framework.Mvp.Models.Gdk;

    /// <summary>
    ///     Command for deleting all local game zips
    /// </summary>
    public class DeleteAllGameZipsDebugCommand : DebugBehaviour
    {
        private GdkAssetModel GdkAssetModel
        {
            get { return Locator.Get<GdkAssetModel>(); }
        }

        /// <summary>
        /// Force deletes all local game zips in GdkAssetModel.
        /// </summary>
        [CommandHandler(Description = "Delete All Game Zips")]
        public void DeleteAllGameZips()
        {
            // Deletes every game zip stored on the device, so the next load has to fetch the
            // packages again.
            GdkAssetModel.ForceDeleteAllLocalGameZips();
        }
    }
}
