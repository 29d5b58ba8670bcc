namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;
    using Framework.Mvp.Models.Gdk;

    /// <summary>
    ///     Command for corrupting the recovery file.
    /// </summary>
    public class CorruptRecoveryFileDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Corrupts the recovery data in GdkAssetModel.
        /// </summary>
        [CommandHandler(Description = "Corrupt Recovery File")]
        public void CorruptRecoveryFile()
        {
            // Corrupts the recovery data on purpose, so the recovery path can be tested on a
            // device.
            Locator.Get<GdkAssetModel>().CorruptRecoveryData();
        }
    }
}
