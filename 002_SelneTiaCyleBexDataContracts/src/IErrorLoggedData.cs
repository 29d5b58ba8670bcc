using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to logging an error; a successful reply carries no data.
    /// </summary>
    public interface IErrorLoggedData : IJSonReadable
    {
    }
}
