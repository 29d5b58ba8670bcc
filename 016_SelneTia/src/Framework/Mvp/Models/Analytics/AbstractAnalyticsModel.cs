/*
 * A base for analytics models. It builds event records pre-filled with the current balance,
 * location, platform and local time, and sends them through the Atlas component. Location, Balance
 * and Platform look up other models through Locator on each read, so an event carries the values
 * current when it is created. Sending also writes a debug line, but only while LoggingEnabled is
 * true.
 */
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.Native;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.Framework.Mvp.Models.Analytics
{
    public abstract class AbstractAnalyticsModel : Model
    {
        public AbstractAnalyticsModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }


        /// <summary>
        /// Each read calls Locator.Get and then reads the model's current value, which costs a
        /// cache lookup per event.
        /// </summary>
        private string Location { get { return Locator.Get<IApplicationModel>().CurrentLocation.Value; } }
        private long Balance { get { return Locator.Get<IWalletModel>().ServerBalance.Value; } }
        private string Platform { get { return Locator.Get<INativeModel>().Platform; } }

        protected IEventData CreateDefaultEvent(string actionType)
        {
            // Uses the application model's current location when the caller does not supply one.
            return CreateDefaultEvent(actionType, Location);
        }

        protected IEventData CreateDefaultEvent(string actionType, string location)
        {
            var eventData = Factory<IEventData>.CreateType();
            // ArgumentType names what ArgumentNewValue holds, here the server balance.
            eventData.ArgumentType = "balance";
            eventData.ArgumentNewValue = Balance;
            eventData.Timestamp = System.DateTime.Now;
            eventData.Location = location;
            eventData.ActionType = actionType;
            eventData.DeviceOs = Platform;
            return eventData;
        }

        protected void LogEvent(IEventData data)
        {
            LogEventToDebugger(data);

            // A failed send is only logged as a warning. The caller gets no result and cannot see
            // the failure.
            Atlas.LogEvent(data).Fail(exception => {
              Log.Warn(this, exception.Message);
            });
        }

        // Debug event
        private void LogEventToDebugger(IEventData data)
        {
            // LoggingEnabled always returns false, so this message is never built or logged.
            if (LoggingEnabled)
            {
                string msg = string.Empty;
                if (data != null)
                {
                    // For ActionType "buy", ItemType "gem" and ItemId "7", the message is "buy >>
                    // gem >> 7". ItemId is appended only when ItemType is set.
                    if (data.ActionType != null) msg += data.ActionType;
                    if (data.ItemType != null)
                    {
                        msg += " >> " + data.ItemType;
                        if (data.ItemId != null) msg += " >> " + data.ItemId;
                    }
                }

                Log.Debug(this, msg);
            }
        }

        private bool LoggingEnabled { get { return false; } }
    }
}
