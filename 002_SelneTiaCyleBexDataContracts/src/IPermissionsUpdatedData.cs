using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to updating the permissions; a successful reply carries no data.
    /// </summary>
    public interface IPermissionsUpdatedData : IJSonReadable
    {
    }
}
