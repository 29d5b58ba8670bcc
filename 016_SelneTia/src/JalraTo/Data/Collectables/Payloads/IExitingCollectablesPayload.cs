namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    /// <summary>
    /// Sent with the trigger that leaves the collectables feature.
    /// </summary>
    public interface IExitingCollectablesPayload
    {
    }
}
