using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to toggling the sound; a successful reply carries no data.
    /// </summary>
    public interface IToggleSoundData : IJSonReadable
    {
    }
}
