/*
 * Holds at most one current LiveOps end location and answers whether it exists, is ready or
 * matches a given type; setting a new one replaces the old, and Clear or Reset empties it.
 */
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;

namespace SelneTia.Framework.Mvp.Models.LiveOps.Impl
{
    public class LiveOpsEndLocationModel : Model, ILiveOpsEndLocationModel
    {
        public ILiveOpsEndLocation EndLocation { get; private set; }

        public bool HasEndLocation { get { return EndLocation != null; } }

        public bool HasReadyEndLocation { get { return HasEndLocation && EndLocation.IsReady; } }

        public bool HasEndLocationOfType<TEndLocation>() where TEndLocation : ILiveOpsEndLocation
        {
            // The is test is false for null, so no separate HasEndLocation check is needed.
            return EndLocation is TEndLocation;
        }

        public bool HasReadyEndLocationOfType<TEndLocation>() where TEndLocation : ILiveOpsEndLocation
        {
            // A stored location of the right type that is not ready still gives false.
            return HasReadyEndLocation && HasEndLocationOfType<TEndLocation>();
        }

        public void SetEndLocation(ILiveOpsEndLocation value)
        {
            EndLocation = value;
        }

        public void Clear()
        {
            EndLocation = null;
        }

        public override void Reset()
        {
            Clear();
        }
    }
}
