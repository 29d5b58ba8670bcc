/*
 * Builds analytics events, stamps them with device, network, location and time data, and sends
 * them through Atlas. Until the router delivers IInitData, events are held in a FIFO queue
 * together with the promise returned to the caller. On IInitData the service queues its own
 * startup events, marks Atlas ready and drains the queue one request at a time; after that, events
 * go straight to Atlas. CRM actions skip the queue and are sent at once as a JSON payload.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability;
using SelneTia.CyleBex.Infrastructure.OS;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Analytics.Impl
{
    internal class AnalyticsEventService : IAnalyticsEventService
    {
        private IDataRouterService _router;

        private IAtlas _atlas;
        private IFileManager _fileManager;
        private IApplicationInfoUtils _applicationInfoUtils;
        private readonly IDeviceDataProvider _deviceInfo;

        /// <summary>
        /// Set only by OnInitData; decides in LogEvent between sending directly and queuing.
        /// </summary>
        private bool _isAtlasInitialised;

        private const string NetworkKey = "network";

        public AnalyticsEventService(IAtlas atlas, IDataRouterService router, IFileManager manager, IApplicationInfoUtils applicationInfoUtils, IDeviceDataProvider dataProvider)
        {
            this._atlas = atlas;
            this._fileManager = manager;
            this._router = router;
            this._applicationInfoUtils = applicationInfoUtils;
            this._deviceInfo = dataProvider;
            this._router.Subscribe<IInitData>(OnInitData);
        }

        public string Location
        {
            get; 
            set;
        }

        /// <summary>
        /// Each entry pairs an event with the promise already handed to its caller, so that promise
        /// settles only when the queued request finishes.
        /// </summary>
        private readonly Queue<ITuple<IEventData, IPromise>> _eventPromiseQueue = new Queue<ITuple<IEventData, IPromise>>();

        private void ProcessQueue()
        {
            // Does nothing before initialisation, and ends the drain once the queue is empty.
            if(!this._isAtlasInitialised || this._eventPromiseQueue.Count == 0)
            {
                return;
            }

            var promise = this._eventPromiseQueue.Dequeue();

            // The next entry is sent only from Finally, after the previous request has succeeded
            // or failed, so queued events go out strictly in order, one at a time, and a failure
            // does not stop the drain.
            _atlas.LogEvent(promise.Item1)
                .Then(promise.Item2.Dispatch)
                .Fail(promise.Item2.ReportFail)
                .Finally(this.ProcessQueue);
        }

        private IEventData CreateEventDataObject()
        {
            var eventData = Factory<IEventData>.CreateType();

            this.DecorateEventDataObject(eventData);

            return eventData;
        }

        private void DecorateEventDataObject(IEventData data)
        {
            // Uses local time and overwrites whatever the caller had put in these fields.
            data.Timestamp = DateTime.Now;
            data.DeviceOs = this._deviceInfo.DeviceOs;
            data.DeviceHighLevel = this._deviceInfo.DeviceHighLevel;
            // Location is null if it was never set.
            data.Location = this.Location;
            data.Network = NetworkConnectivity.NetworkType;
        }

        /// <summary>
        /// Caller entries are written first, then device_os, device_high_level and the network
        /// type; with data null the object holds only those three members.
        /// </summary>
        private string CreateJsonPayload(IDictionary<string,string> data = null)
        {
            var writer = new JSonWriter();

            using(writer.WriteObject())
            {
                if ( data != null )
                {
                    foreach ( var entry in data )
                    {
                        writer.WriteMember( entry.Key, entry.Value );
                    }
                }

                writer.WriteMember("device_os", this._deviceInfo.DeviceOs);
                writer.WriteMember("device_high_level", this._deviceInfo.DeviceHighLevel);
                writer.WriteMember(NetworkKey, NetworkConnectivity.NetworkType);
            }

            return writer.ToString();
        }

        public IPromise LogCrmAction(string eventType, string offerId = null, IDictionary<string, string> data = null, string token = null)
        {
            var output = new Promise();

            // Not queued: this call is made even before IInitData has arrived. The response body
            // is discarded, so the returned promise only signals success or failure.
            _atlas.LogCrmAction(eventType, offerId, CreateJsonPayload( data ), token)
                .Then(response =>
                {
                    output.Dispatch();
                })
                .Fail(output.ReportFail);

            return output;
        }

        public IPromise SendAnalyticsEvent(IEventData data)
        {
            // Fields already set on the passed object are replaced by the current device and time
            // values.
            this.DecorateEventDataObject(data);

            return LogEvent(data);
        }

        public IPromise SendAnalyticsEvent(string name, string type = null, string id = null, string argType = null, int? argChange = null,
                                          int? argNewValue = null)
        {
            var data = this.CreateEventDataObject();

            data.ActionType = name;
            data.ItemType = type;
            data.ItemId = id;

            // Without an argument type, the change and new-value arguments are ignored; for
            // example, argType null with argChange 5 leaves ArgumentChange unset.
            if(argType == null)
            {
                return LogEvent(data);
            }

            data.ArgumentType = argType;

            if(argChange.HasValue)
            {
                data.ArgumentChange = argChange.Value;
            }
            if(argNewValue.HasValue)
            {
                data.ArgumentNewValue = argNewValue.Value;
            }

            return LogEvent(data);
        }

        private IPromise LogEvent(IEventData data)
        {
            if(this._isAtlasInitialised)
            {
                // After initialisation the Atlas promise is returned directly, so these sends can
                // overlap a queue drain still in progress.
                return this._atlas.LogEvent(data);
            }

            var promise = new Promise();
            var tuple = SelneTia.CyleBex.Core.Types.Tuple.Create(data, (IPromise)promise);

            this._eventPromiseQueue.Enqueue(tuple);

            return promise;
        }

        public void LogApplicationDiskUsage(string identifier)
        {
            if(this._fileManager != null)
            {
                // identifier becomes the action name and the disk usage, as text, the item id;
                // nothing is sent when there is no file manager.
                this.SendAnalyticsEvent(identifier, "app_disk_usage", this._fileManager.AppDiskUsage.ToString());
            }
        }

        private void OnInitData(IInitData data)
        {
            // These run before the flag is set, so they join the queue behind any earlier events.
            this.LogApplicationDiskUsage("app_initialising");
            this.LogApplicationInformation();
            this._isAtlasInitialised = true;
            this.ProcessQueue();
        }

        internal void LogApplicationInformation()
        {
            // Two separate events share the action "additional_device_info" and differ by item
            // type, "uid" and "path".
            this.SendAnalyticsEvent("additional_device_info", "uid", this._applicationInfoUtils.ProcessCountWithSameUID.ToString());
            this.SendAnalyticsEvent("additional_device_info", "path", this._applicationInfoUtils.AppDataPath);
        }
    }
}
