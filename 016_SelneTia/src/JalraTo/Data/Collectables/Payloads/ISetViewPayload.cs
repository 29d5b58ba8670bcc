/*
 * Payload for showing one set, with its loaded sprite collection and a sequence of ints naming the
 * items to reveal.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public interface ISetViewPayload
    {
        ISet Set { get; }
        ISetAssetCollection SetAssetCollection { get; }
        IEnumerable<int> ItemsToReveal { get; }
    }
}
