namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// CRM target that opens the app settings; it carries only the base fields.
    /// </summary>
    public interface ICrmAppSettingsTarget : ICrmTarget
    {
    }
}
