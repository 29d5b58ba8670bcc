namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// CRM target that asks the player for an email address; it carries only the base fields.
    /// </summary>
    public interface ICrmProvidedEmailTarget : ICrmTarget
    {
    }
}
