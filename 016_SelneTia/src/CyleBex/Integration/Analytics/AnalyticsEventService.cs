/*
 * Builds an event record stamped with the local time, the resolved platform name and the shared
 * static Location, fills in the action and item fields, and sends it through the Atlas client,
 * returning the client's promise.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;


namespace SelneTia.CyleBex.Integration.Analytics {
    public static class AnalyticsEventService
    {
        /// <summary>
        /// Shared by every event: whatever value it holds when an event is created is written into
        /// that event.
        /// </summary>
        public static string Location;

        private static IEventData CreateEventDataObject()
        {
            var dataObject = DataContracts.Factory<IEventData>.CreateType();

            dataObject.Timestamp = DateTime.Now;
            dataObject.DeviceOs = PlatformAssistant.PlatformName;
            dataObject.Location = Location;

            return dataObject;
        }

        public static IPromise SendAnalyticsEvent(string name, string type = null, string id = null, string argType = null, int? argChange = null, int? argNewValue= null)
        {
            var dataObject = CreateEventDataObject();

            dataObject.ActionType = name;
            dataObject.ItemType = type;
            dataObject.ItemId = id;
            // The change and new-value numbers are recorded only together with an argument type,
            // so with argChange 5 and a null argType the 5 is dropped.
            if (argType != null)
            {
                dataObject.ArgumentType = argType;
                if (argChange != null) dataObject.ArgumentChange = argChange.Value;
                if (argNewValue != null) dataObject.ArgumentNewValue = argNewValue.Value;
                return AtlasComponent.Client.LogEvent(dataObject);
            }

            return AtlasComponent.Client.LogEvent(dataObject);
        }
    }
}
