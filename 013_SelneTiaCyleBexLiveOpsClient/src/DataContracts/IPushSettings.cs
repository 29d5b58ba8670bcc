/*
 * Read-only push-channel settings: plain and secure URLs and a channel name, each null when
 * absent.
 */
using SelneTia.CyleBex.Infrastructure.Rest;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts
{
    public interface IPushSettings
    {
        string Url { get; }

        string SecureUrl { get; }

        string Channel { get; }

    }

}
