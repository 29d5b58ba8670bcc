/*
 * Payload for opening a box: its album, its box tier, and the source location that the box-open
 * analytics calls take.
 */
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public interface IOpenBoxPayload
    {
        IAlbum Album { get; }
        IBoxTier BoxTier { get; }
        CollectablesOpenBoxLocationType Source { get; }
    }
}
