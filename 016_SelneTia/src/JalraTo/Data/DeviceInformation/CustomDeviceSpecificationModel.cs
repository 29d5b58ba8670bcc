/*
 * Loads the device info database from Resources during Initialize and passes its lookups through.
 * A missing asset, or an asset of another type, leaves the database field null and only logs a
 * warning. ActiveInEditor and GetCustomDeviceSpecification then dereference that null field, so
 * both need Initialize to have loaded the asset first.
 */
using SelneTia.JalraTo.Utilities;
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;


namespace SelneTia.JalraTo.Data.DeviceInformation
{
    public class CustomDeviceSpecificationModel : Model,  ICustomDeviceSpecificationModel
    {
        private const string CustomDeviceInfoDatabaseLocation = "Configuration/CustomDeviceInfoDatabase";

        private CustomDeviceInfoDatabase _customDeviceInfoDatabase;

        public bool ActiveInEditor => CustomDeviceInfoDatabase.ActiveInEditor;

        private CustomDeviceInfoDatabase CustomDeviceInfoDatabase => _customDeviceInfoDatabase;

        protected override void Initialize()
        {
            if (!LoadCustomDeviceInfoDatabaseFromLocation(CustomDeviceInfoDatabaseLocation, out _customDeviceInfoDatabase))
                Log.Warn(this, "LoadCustomDeviceInfoDatabaseFromLocation has failed");
        }

        private bool LoadCustomDeviceInfoDatabaseFromLocation(string location, out CustomDeviceInfoDatabase customDeviceInfoDatabase)
        {
            // Loaded as Object and cast with as, so an asset of another type counts as a failed
            // load rather than throwing.
            var loadedResource = Resources.Load<Object>(location);
            customDeviceInfoDatabase = loadedResource as CustomDeviceInfoDatabase;
            return customDeviceInfoDatabase != null;
        }

        public CustomDeviceSpecification GetCustomDeviceSpecification()
        {
            var customDeviceSpecification = CustomDeviceInfoDatabase.GetCustomDeviceSpecification();
            if (customDeviceSpecification != null)
            {
                UnityEngine.Debug.Log(">>>>model found " + customDeviceSpecification.ModelName);
            }
            return customDeviceSpecification;
        }
    }
}
