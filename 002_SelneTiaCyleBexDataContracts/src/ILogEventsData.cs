using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to logging events; a successful reply carries no data.
    /// </summary>
    public interface ILogEventsData : IJSonReadable
    {
    }
}
