namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    /// <summary>
    /// Sent with the trigger that starts the collectables feature again.
    /// </summary>
    public interface IRestartCollectablesPayload
    {
    }
}
