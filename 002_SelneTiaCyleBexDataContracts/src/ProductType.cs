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
    }
}
