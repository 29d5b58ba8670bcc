namespace SelneTia.CyleBex.DataContracts
{
    public enum JackpotTemplateType
    {
        Unknown,
        Single,
        MultiTier,
        Sap,
        Wap,
        Fixed,
        /// <summary>
        /// Names the code of the 016 models uses that no server type string is known for.
        /// </summary>
        Chained,
        Gsap,
        InGameProgressiveLinked,
        Jackpot,
        Loyalty,
        Metaball,
        Progressive,
        ProgressiveBingo,
        SapSoftGrowing,
        VipPoints,
        WapIncremental,
        Wap_LightningLink,
        WinAPool,
        linked,
        /// <summary>
        /// Marks the end of the list; keep it after real types.
        /// </summary>
        MaxJackpotTemplateType,

        /// <summary>
        /// Later names for the five server types, one value each, since the reader only ever gives
        /// those five: 003's JackpotTier builds tiers only for them and names them by value, while
        /// 003's Jackpot builds the same tiers for MiniJackpot (single), MultiTierJackpot (multi
        /// tier) and MajorJackpot, PremiumCarousel and LightningLink (in-game); a SinglePlayer
        /// jackpot is read at tier 0, a linked Wap tier is a lightning link, and MajorJackpot and
        /// TieredMystery tiers keep their value when a win is reported, as fixed ones do. 012 and
        /// the 016 models pick their names out of the same five by the templates they cast to.
        /// </summary>
        MiniJackpot = Single,
        SinglePlayer = Single,
        SingleTier = Single,
        SingleLevelProgressive = Single,
        StandAlone = Single,
        MultiTierJackpot = MultiTier,
        MultiLevelProgressive = MultiTier,
        MultiTierInGameProgressive = MultiTier,
        Multi = MultiTier,
        SAP = Sap,
        SapOnly = Sap,
        InGameProgressive = Sap,
        InGameStandard = Sap,
        InGameProgressiveSinglePlay = Sap,
        PremiumCarousel = Sap,
        WAP = Wap,
        LightningLink = Wap,
        InGameLinked = Wap,
        InGameProgressiveSinglePlayReconcilable = Wap,
        MajorJackpot = Fixed,
        TieredMystery = Fixed,
        InGameUnlinked = Fixed,
        Promo = Fixed
    }
}
