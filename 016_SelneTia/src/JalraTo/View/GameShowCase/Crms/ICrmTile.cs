/*
 * A tile configuration that also carries its Crm tile configuration.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.View.GameShowCase.Crms
{
    public interface ICrmTile : ITileConfiguration
    {
        ICrmTileConfiguration Crm { get; }
    }
}
