namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// The push service a registration token comes from, as the platform reports it by number.
    /// </summary>
    public enum Provider
    {
        Unknown = 0,
        Google = 1,
        Ios = 2,
        Amazon = 3
    }
}
