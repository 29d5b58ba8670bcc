/*
 * Ways a jackpot is displayed; Unknown is zero, so unset fields read as Unknown.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum JackpotDisplayType
    {
        Unknown,
        Normal,
        Wap,
        Sap,
        Super,
        MultiTier,
        MysteryGift
    }
}
