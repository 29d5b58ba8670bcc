/*
 * Live-ops collection contract: an id, an internal name and one collectible.
 */
namespace SelneTia.CyleBex.Integration.LiveOps.Client.DataContracts
{
    public interface ILiveOpsCollection
    {
        string Id { get; }
        string InternalName { get; }
        ILiveOpsCollectible LiveOpsCollectible { get; }
    }
}
