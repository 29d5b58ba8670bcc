using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to sending the geotracking data; a successful reply carries no data.
    /// </summary>
    public interface IGeotrackingData : IJSonReadable
    {
    }
}
