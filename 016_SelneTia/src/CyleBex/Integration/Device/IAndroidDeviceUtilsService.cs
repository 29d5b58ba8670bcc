/*
 * Read-only Android device identifiers and build properties, all strings. They include two device
 * ids, the telephony and Android ids, and the MAC address.
 */
namespace SelneTia.CyleBex.Integration.Device
{
    public interface IAndroidDeviceUtilsService
    {
        string DeviceId { get; }
        string SecondDeviceId { get; }
        string Board { get; }
        string Brand { get; }
        string CpuAbi { get; }
        string Device { get; }
        string Manufacturer { get; }
        string Product { get; }
        string TelephonyId { get; }
        string AndroidId { get; }
        string MacAddress { get; }
    }
}
