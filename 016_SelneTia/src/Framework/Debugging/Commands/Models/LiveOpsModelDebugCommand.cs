/*
 * Console commands over two models: the LiveOps model, which tracks a pending item, and the
 * end-location model, which tracks a pending end location. The flag commands log the model
 * properties directly. The name commands first check the matching Has flag and then log the
 * runtime class name of the object, or they log a warning when the flag is false. One command
 * clears the pending end location.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.LiveOps;
using Selderen.CommandHandlerSystem;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class LiveOpsModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "LiveOps", Description = "Is there any pending LiveOps Item?")]
        public void PrintHasPendingItem()
        {
            Log.Info(Name, "HasPendingItem: {0}", Get<ILiveOpsModel>().HasPendingItem);
        }

        [CommandHandler(Group = "LiveOps", Description = "The class name of the Pending LiveOps Item")]
        public void PrintPendingItemName()
        {
            // The HasPendingItem check comes first, so GetPendingItem is only called when the
            // model reports that an item exists.
            if (Get<ILiveOpsModel>().HasPendingItem)
            {
                // GetType().Name logs the short class name with no namespace, which identifies
                // which concrete item type is pending.
                Log.Info(Name, "Item Name: {0}", Get<ILiveOpsModel>().GetPendingItem().GetType().Name);
            }
            else
            {
                Log.Warn(Name, "There is no pending item");
            }
        }

        [CommandHandler(Group = "LiveOps", Description = "Is there any pending End Locations?")]
        public void PrintHasEndLocation()
        {
            Log.Info(Name, "HasEndLocation: {0}", Get<ILiveOpsEndLocationModel>().HasEndLocation);
        }

        [CommandHandler(Group = "LiveOps", Description = "Is there any ready pending End Locations?")]
        public void PrintHasReadyEndLocation()
        {
            // HasReadyEndLocation is a separate flag from HasEndLocation, so the two commands can
            // log different results for the same pending end location.
            Log.Info(Name, "HasReadyEndLocation: {0}", Get<ILiveOpsEndLocationModel>().HasReadyEndLocation);
        }

        [CommandHandler(Group = "LiveOps", Description = "The class name of the pending End Location")]
        public void PrintEndLocationName()
        {
            // The name command is guarded by HasEndLocation, not by HasReadyEndLocation, so a
            // pending end location that is not ready is still named.
            if (Get<ILiveOpsEndLocationModel>().HasEndLocation)
            {
                Log.Info(Name, "End Location Name: {0}", Get<ILiveOpsEndLocationModel>().EndLocation.GetType().Name);
            }
            else
            {
                Log.Warn(Name, "There is no pending end location");
            }
        }

        [CommandHandler(Group = "LiveOps", Description = "Clear any pending End Location")]
        public void ClearPendingEndLocation()
        {
            // Clearing is left to the model, and nothing is logged afterwards; run
            // PrintHasEndLocation to see the result.
            Get<ILiveOpsEndLocationModel>().Clear();
        }
    }
}
