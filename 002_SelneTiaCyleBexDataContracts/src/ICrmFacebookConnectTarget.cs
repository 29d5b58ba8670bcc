namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// CRM target that asks the player to connect Facebook; it carries only the base fields.
    /// </summary>
    public interface ICrmFacebookConnectTarget : ICrmTarget
    {
    }
}
