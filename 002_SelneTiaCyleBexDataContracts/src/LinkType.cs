/*
 * Link kinds, with None at zero as the default; each later member takes the next integer, so
 * LightningLink is 1 and LibertyLink 19, and inserting a member shifts every number after it.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum LinkType
    {
        None,
        LightningLink,
        CashExpressGoldClass,
        LightningCash,
        GoodFortune,
        MapProgression,
        MightyCash,
        FastCash,
        DragonLink,
        LightningStorm,
        LightningBlast,
        FaFaFa,
        CashmanCraze,
        LuckyFortune,
        GoldBonanza,
        CashmanFever,
        MightyCashDoubleUp,
        JackpotWishes,
        EmeraldEdition,
        LibertyLink,
    }
}
