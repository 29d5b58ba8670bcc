/*
 * End location that points to a specific game configuration.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations
{
    public interface ILiveOpsGameEndLocation : ILiveOpsEndLocation
    {
        IGameConfiguration Game { get; }
    }
}
