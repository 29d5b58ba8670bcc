/*
 * Exposes device details as a dictionary of string keys and values.
 */
namespace SelneTia.CyleBex.Integration.Device
{
    using System.Collections.Generic;

    public interface IDeviceInfoDaemon
    {
        IDictionary<string, string> DeviceData { get; }
    }
}
