/*
 * Base contract for a LiveOps destination: readiness, an executed flag, Execute, and Clone to
 * produce a copy.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations
{
    public interface ILiveOpsEndLocation
    {
        bool IsReady { get; }
        bool HasExecuted { get; }
        
        void Execute();
        ILiveOpsEndLocation Clone();
    }
}
