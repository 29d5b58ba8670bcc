namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// CRM target that asks the player to allow push notifications; it carries only the base fields.
    /// </summary>
    public interface ICrmPushNotificationsTarget : ICrmTarget
    {
    }
}
