/*
 * A CRM target naming an album and a tier, with a flag for whether to open the box.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmCollectablesBoxTarget : ICrmTarget
    {
        int TierId { get; }
        int AlbumId { get; }
        bool OpenBox { get; }
    }
}
