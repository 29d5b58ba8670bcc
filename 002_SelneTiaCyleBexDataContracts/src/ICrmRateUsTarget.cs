namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// CRM target that asks the player to rate the app; it carries only the base fields.
    /// </summary>
    public interface ICrmRateUsTarget : ICrmTarget
    {
    }
}
