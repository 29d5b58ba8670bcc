/*
 * Live-ops event contract: an id, an internal name, its collection and an Updated flag.
 */
namespace SelneTia.CyleBex.Integration.LiveOps.Client.DataContracts
{
    public interface ILiveOpsEvent
    {
        string Id { get; }
        string InternalName { get; }
        ILiveOpsCollection LiveOpsCollection { get; }
        bool Updated { get; }
    }
}
