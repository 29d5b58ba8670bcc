namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// CRM target with no action; it carries only the base fields.
    /// </summary>
    public interface ICrmBlankTarget : ICrmTarget
    {
    }
}
