using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Wallet;

namespace SelneTia.Framework.Mvp.Models.Analytics.Impl
{
    public abstract class AbstractAnalyticsModel : Model
    {
        protected AbstractAnalyticsModel() { }

        /// <summary>
        /// Constructs an event with some basic defaults.
        /// </summary>
        /// <returns>The created event.</returns>
        protected IEventData CreateDefaultEvent()
        {
            // Each event starts with the player's server coin balance as its argument, so the
            // wallet model must be reachable before any event is created.
            var evt = Factory<IEventData>.CreateType();

            evt.ArgumentType = "balance";
            evt.ArgumentNewValue = Balance;

            return evt;
        }

        /// <summary>
        /// Logs an event to the debugger if logging is enabled and uses the CoreTech analytics event system to log the event.
        /// </summary>
        /// <param name="data">The event to log.</param>
        protected void LogEvent(IEventData data)
        {
            // LoggingEnabled always returns false, so only the analytics send below takes effect.
            LogEventToDebugger(data);
            CoreTechContext.AnalyticsEvents.SendAnalyticsEvent(data);
        }

        /// <summary>
        /// Logs the given event data to the debugger if enabled in this model.
        /// </summary>
        /// <param name="data">The data to log.</param>
        private void LogEventToDebugger(IEventData data)
        {
            if (LoggingEnabled)
            {
                string eventString = string.Empty;

                // Builds "action >> itemType >> itemId"; the item id is only added when an item
                // type is present.
                if (data != null)
                {
                    if (data.ActionType != null)
                    {
                        eventString += data.ActionType;
                    }

                    if (data.ItemType != null)
                    {
                        eventString += (" >> " + data.ItemType);

                        if (data.ItemId != null)
                        {
                            eventString += (" >> " + data.ItemId);
                        }
                    }
                }

                Log.Debug(this, eventString);
            }
        }

        private long Balance
        {
            // Throws if the wallet model or its server balance is not available.
            get { return Get<IWalletModel>().ServerBalance.Value; }
        }

        private bool LoggingEnabled
        {
            get { return false; }
        }
    }
}
