/*
 * Lists the game families a game can belong to; UNKOWN, spelled as it stands, comes first and so
 * is the value 0 that an unset field holds.
 */
namespace SelneTia.JalraTo.Data.GameLoader
{
    public enum GameFamilyType
    {
        UNKOWN,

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
        GoldStacks,
        MightyCashXtreme,
        MightyCashDoubleUp,
        FastFortune,
        LibertyLink,
        JackpotWishes
    }
}
