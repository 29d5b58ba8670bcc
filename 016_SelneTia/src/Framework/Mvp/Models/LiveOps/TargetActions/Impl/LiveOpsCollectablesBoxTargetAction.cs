/*
 * Target action naming a collectables album and tier, with a flag for whether the box is opened;
 * all values are stored as given.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsCollectablesBoxTargetAction : ILiveOpsCollectablesBoxTargetAction
    {
        public LiveOpsCollectablesBoxTargetAction(int albumId, int tierId, bool openBox)
        {
            AlbumId = albumId;
            TierId = tierId;
            OpenBox = openBox;
        }

        public int TierId { get; private set; }
        public int AlbumId { get; private set; }
        public bool OpenBox { get; private set; }
    }
}
