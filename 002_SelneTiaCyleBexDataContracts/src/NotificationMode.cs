namespace SelneTia.CyleBex.DataContracts
{
    public enum NotificationMode
    {
        /// <summary>
        /// Unknown means the mode was not given.
        /// </summary>
        Unknown,
        Toast,
        Popup,
    }
}
