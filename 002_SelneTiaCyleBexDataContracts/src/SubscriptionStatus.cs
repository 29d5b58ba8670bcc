namespace SelneTia.CyleBex.DataContracts
{
    public enum SubscriptionStatus
    {
        /// <summary>
        /// NOTHING is zero and means no status.
        /// </summary>
        NOTHING,
        ACTIVE,
        CANCELLED,
        /// <summary>
        /// What the inventory reports while no subscription was received: no status.
        /// </summary>
        Inactive = NOTHING
    }
}
