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
        /// <summary>
        /// None means a mode was given that is neither toast nor popup.
        /// </summary>
        None,
    }
}
