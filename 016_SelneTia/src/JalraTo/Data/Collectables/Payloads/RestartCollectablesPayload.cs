/*
 * Data-free payload; only its type carries meaning.
 */
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public class RestartCollectablesPayload :
        IRestartCollectablesPayload
    {
    }
}
