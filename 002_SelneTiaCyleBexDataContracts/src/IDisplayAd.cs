/*
 * Holds one flag saying whether ads are enabled.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IDisplayAd
    {
        bool AdEnabled { get; }
    }
}
