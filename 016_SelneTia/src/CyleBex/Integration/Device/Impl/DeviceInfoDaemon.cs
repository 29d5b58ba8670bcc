/*
 * Sends device details to the server when init data arrives: it reads the device data provider,
 * builds a SaveDeviceInfoRequest and saves it through Atlas, unsubscribing once the save succeeds.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Device.Impl
{
    internal class DeviceInfoDaemon : IDeviceInfoDaemon
    {
        private readonly IDataRouterService _router;
        private readonly IAtlasService _atlas;
        private readonly Func<IDeviceDataProvider> _deviceDataAccessor;
        
        public DeviceInfoDaemon(IDataRouterService router, IAtlasService atlas, Func<IDeviceDataProvider> deviceData)
        {
            _router = router;
            _atlas = atlas;
            _deviceDataAccessor = deviceData;
            
            _router.Subscribe<IInitData>(OnInitData);
        }

        /// <summary>
        /// Every listed key must be in the provider's dictionary, as the indexer throws for a
        /// missing one; the attribution id comes from PlayerPrefs instead and is an empty string if
        /// never stored.
        /// </summary>
        private void OnInitData(IInitData data)
        {
            IDictionary<string, string> deviceData = _deviceDataAccessor().ToDictionary();
            var request = new SaveDeviceInfoRequest
            {
                DeviceId = deviceData["device_id"],
                DeviceHighLevel = deviceData["device_high_level"],
                DeviceOs = deviceData["device_os"],
                
                FbAttributionId = PlayerPrefs.GetString("fbAppAttribution"),

                ScreenSize = deviceData["screen_size"],

                Board = deviceData["board"],
                Brand = deviceData["brand"],
                CpuAbi = deviceData["cpu_abi"],
                Device = deviceData["device"],
                Manufacturer = deviceData["manufacturer"],
                Model = deviceData["model"],
                Product = deviceData["product"],

                AndroidId = deviceData["android_id"],
                SystemLanguage = deviceData["system_language"],
                
                DeviceIdThree = deviceData["device_id_three"]
            };

            // The handler is removed only after a successful save, so after a failure the next
            // IInitData tries again.
            _atlas.SaveDeviceInfo(request).Then(() => _router.Unsubscribe<IInitData>(OnInitData));
        }

        /// <summary>
        /// Calls the provider on each read, so nothing is cached here.
        /// </summary>
        IDictionary<string, string> IDeviceInfoDaemon.DeviceData => _deviceDataAccessor().ToDictionary();
    }
}
