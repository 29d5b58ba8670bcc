/*
 * Contract for holding one current end location: set it, clear it, and test whether one is
 * present, whether it is ready, or whether it is of a given type.
 */
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;

namespace SelneTia.Framework.Mvp.Models.LiveOps
{
    public interface ILiveOpsEndLocationModel : IModel
    {
        ILiveOpsEndLocation EndLocation { get; }
        
        bool HasEndLocation { get; }
        bool HasReadyEndLocation { get; }
        
        bool HasEndLocationOfType<TEndLocation>() where TEndLocation : ILiveOpsEndLocation;
        bool HasReadyEndLocationOfType<TEndLocation>() where TEndLocation : ILiveOpsEndLocation;
        
        void SetEndLocation(ILiveOpsEndLocation value);
        void Clear();
    }
}
