/*
 * Supplies device identifiers and hardware, OS, language and screen details as strings.
 * ToDictionary gives them as string pairs, and GetLegacyToken yields a token for a named
 * environment.
 */
namespace SelneTia.CyleBex.Infrastructure.Device
{
    using System.Collections.Generic;

    public interface IDeviceDataProvider
    {
        string DeviceId { get; }
        string ThirdDeviceId { get; }
        string Board { get; }
        string Brand { get; }
        string CpuAbi { get; }
        string Device { get; }
        string Manufacturer { get; }
        string Product { get; }
        string AndroidId { get; }
        string SystemLanguage { get; }
        string DeviceHighLevel { get; }
        string DeviceOs { get; }
        string DeviceIdfv { get; }
        string ScreenSize { get; }

        IDictionary<string, string> ToDictionary();

        string GetLegacyToken(string environment);
    }
}
