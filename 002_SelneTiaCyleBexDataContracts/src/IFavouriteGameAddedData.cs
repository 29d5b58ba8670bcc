using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to adding a favourite game; a successful reply carries no data.
    /// </summary>
    public interface IFavouriteGameAddedData : IJSonReadable
    {
    }
}
