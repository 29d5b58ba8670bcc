/*
 * Current-event result: the event summary and two push-channel settings, each null when its JSON
 * key is missing.
 */
using SelneTia.CyleBex.Infrastructure.Rest;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts
{
    public interface ICurrentEvent
    {
        IModelEvent Events { get; }

        IPushSettings Faye { get; }

        IPushSettings WsChannel { get; }

    }

}
