/*
 * Live-ops collectible contract holding a string id and an internal name.
 */
namespace SelneTia.CyleBex.Integration.LiveOps.Client.DataContracts
{
    public interface ILiveOpsCollectible
    {
        string Id { get; }
        string InternalName { get; } 
    }
}
