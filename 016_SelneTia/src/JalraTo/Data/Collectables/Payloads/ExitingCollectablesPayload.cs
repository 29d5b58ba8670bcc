/*
 * Carries no data; only its type distinguishes it from other payloads.
 */
namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public sealed class ExitingCollectablesPayload : IExitingCollectablesPayload
    {
    }
}
