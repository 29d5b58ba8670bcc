/*
 * Target action naming a collectables tier and album, with a flag to open the box.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsCollectablesBoxTargetAction : ILiveOpsTargetAction
    {
        int TierId { get; }
        int AlbumId { get; }
        bool OpenBox { get; }
    }
}
