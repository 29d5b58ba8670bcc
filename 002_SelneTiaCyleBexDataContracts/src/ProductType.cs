namespace SelneTia.CyleBex.DataContracts
{
    public enum ProductType
    {
        /// <summary>
        /// Unknown is the fallback for unrecognized product types.
        /// </summary>
        Unknown,
        AllocatedItem,
        Bundle,
        Coins,
        Token,
        UpsaleWheel,
        DripPackage,
        Subscription,
        PiggyBank,
        DisplayAd,
        // The lobby's shop data reads this type too; no product reply gives it today.
        Gold,
    }
}
