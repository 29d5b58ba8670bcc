namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// CRM target that opens the coin shop; it carries only the base fields.
    /// </summary>
    public interface ICrmShopTarget : ICrmTarget
    {
    }
}
