namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// A permission listed in the init reply. The reply's reader adds none, so the list stays
    /// empty.
    /// </summary>
    public interface IPermission
    {
    }
}
