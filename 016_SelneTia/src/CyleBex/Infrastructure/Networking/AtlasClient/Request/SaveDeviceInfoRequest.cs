/*
 * Plain data holder of device details read by SaveDeviceInfoHttpRequest. Seventeen of its
 * properties go through that request's null-skipping setters, while SystemLanguage and
 * DeviceIdThree are added to the form directly.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
  public class SaveDeviceInfoRequest
  {
    #region Properties

    public string Version { get; set; }

    public string DeviceOs { get; set; }

    public string DeviceHighLevel { get; set; }

    public string DeviceId { get; set; }

    public string SecondDeviceId { get; set; }

    public string ScreenSize { get; set; }

    public string FbAttributionId { get; set; }

    public string Board { get; set; }

    public string Brand { get; set; }

    public string CpuAbi { get; set; }

    public string Device { get; set; }

    public string Manufacturer { get; set; }

    public string Model { get; set; }

    public string Product { get; set; }

    public string TelephonyId { get; set; }

    public string AndroidId { get; set; }

    public string MacAddress { get; set; }

    /// <summary>
    /// Added under system_language directly, not through a setter.
    /// </summary>
    public string SystemLanguage { get; set; }

    public string DeviceIdThree { get; set; }

    #endregion
  }
}
