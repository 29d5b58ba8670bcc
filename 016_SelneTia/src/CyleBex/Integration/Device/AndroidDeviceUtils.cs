/*
 * Unity component that exposes Android device identifiers and build fields by forwarding each
 * property to a shared service. The service is created lazily from the sibling data-router and
 * atlas components and cached after first use.
 */
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Device.Impl;
using SelneTia.CyleBex.Integration.Routing;
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Device {

    [RequireComponent(typeof(AtlasComponent))]
    public class AndroidDeviceUtils : MonoBehaviour {
        private IAndroidDeviceUtilsService _service;

        public IAndroidDeviceUtilsService Service {
            get {
                // The factory result is cached in _service, so the singleton lookup runs once per
                // component.
                return _service ?? (_service =
                        Infrastructure.CoreTechSingleton.GetOrAddSingletonObject<AndroidDeviceUtilsService>(() => {
                            // Both sibling services are passed to the new service, which uses the
                            // router for init data and the atlas for uploading device info.
                            IDataRouterService router = GetComponent<DataRouterComponent>().Service;
                            IAtlasService atlas = GetComponent<AtlasComponent>().Service;
                            return new AndroidDeviceUtilsService(router, atlas);
                        }));
            }
        }

        public void Awake() {
            // Reading Service here builds the service at Awake, so it subscribes to init data and
            // can upload device info when that arrives.
            Core.Logging.Log.Info(Service, "Initializing Android device utils service");
        }

        /// <summary>
        /// Each property reads straight through. The first read of each value makes a Java call
        /// inside the service, and later reads return the cached string.
        /// </summary>
        public String DeviceId {
            get { return Service.DeviceId; }
        }

        public String SecondDeviceId {
            get { return Service.SecondDeviceId; }
        }

        public String Board {
            get { return Service.Board; }
        }

        public String Brand {
            get { return Service.Brand; }
        }

        public String CpuAbi {
            get { return Service.CpuAbi; }
        }

        public String Device {
            get { return Service.Device; }
        }

        public String Manufacturer {
            get { return Service.Manufacturer; }
        }

        public String Product {
            get { return Service.Product; }
        }

        public String TelephonyId {
            get { return Service.TelephonyId; }
        }

        public String AndroidId {
            get { return Service.AndroidId; }
        }

        public String MacAddress {
            // Like the others, this returns whatever the Java side gave, which may be null.
            get { return Service.MacAddress; }
        }
    }
}
