using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to saving the device info; a successful reply carries no data.
    /// </summary>
    public interface IDeviceInfoSavedData : IJSonReadable
    {
    }
}
