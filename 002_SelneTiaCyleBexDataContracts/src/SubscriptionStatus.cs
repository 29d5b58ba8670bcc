namespace SelneTia.CyleBex.DataContracts
{
    public enum SubscriptionStatus
    {
        /// <summary>
        /// NOTHING is zero and means no status.
        /// </summary>
        NOTHING,
        ACTIVE,
        CANCELLED
    }
}
