using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Utilities;

using UnityEngine;

namespace SelneTia.JalraTo.Data.DeviceInformation
{
    [CreateAssetMenu(fileName = "CustomDeviceInfoDatabase", menuName = "JalraTo/DeviceInfoDatabase/CustomDeviceInfoDatabase", order = 1)]

    public class CustomDeviceInfoDatabase : ScriptableObject
    {
        [SerializeField]
        private bool _activeInEditor;
        [SerializeField]
        private List<CustomDeviceSpecification> _customDeviceIOSSpecificationList = new List<CustomDeviceSpecification>();
        [SerializeField]
        private List<CustomDeviceSpecification> _customDeviceAndroidSpecificationList = new List<CustomDeviceSpecification>();

        [SerializeField]
        private CustomDeviceSpecification _customDeviceEditorSpecification = new CustomDeviceSpecification();

        public bool ActiveInEditor => _activeInEditor;

        /// <summary>
        /// The first match wins if a model name is listed twice.
        /// </summary>
        private CustomDeviceSpecification GetCustomDeviceSpecification(List<CustomDeviceSpecification> list, string deviceModel)
        {
            return list.FirstOrDefault(x => x.ModelName == deviceModel);
        }

        /// <summary>
        /// The iOS list is searched on an iOS device and the Android list on any other platform;
        /// the editor entry is not read here. Returns null when no entry's ModelName equals
        /// SystemInfo.deviceModel exactly.
        /// </summary>
        public CustomDeviceSpecification GetCustomDeviceSpecification()
        {
            var deviceModel = SystemInfo.deviceModel;
            return GetCustomDeviceSpecification(UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer ? _customDeviceIOSSpecificationList : _customDeviceAndroidSpecificationList, deviceModel);
        }
    }
}
