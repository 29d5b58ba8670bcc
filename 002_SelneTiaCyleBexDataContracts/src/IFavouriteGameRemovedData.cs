using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to removing a favourite game; a successful reply carries no data.
    /// </summary>
    public interface IFavouriteGameRemovedData : IJSonReadable
    {
    }
}
