/*
 * Holds one read-only string, LiveOpsResolution, for the device data.
 */
namespace SelneTia.CyleBex.DataContracts.DeviceData
{
    public interface IDeviceData
    {
        string LiveOpsResolution { get; }
    }
}
