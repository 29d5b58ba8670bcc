/*
 * End location that points to a lobby game category.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations
{
    public interface ILiveOpsCategoryEndLocation : ILiveOpsEndLocation
    {
        GameCategory Category { get; }
    }
}
