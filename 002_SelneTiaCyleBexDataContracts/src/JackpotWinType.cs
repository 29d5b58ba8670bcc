namespace SelneTia.CyleBex.DataContracts
{
    public enum JackpotWinType
    {
        /// <summary>
        /// Default is zero and used when unset.
        /// </summary>
        Default,
        Single,
        Multi,
        Sap,
        Wap,
        Fixed,

        /// <summary>
        /// Later names for the win types the reader gives: the domain managers file single and
        /// multi-tier wins under SingleTier or MultiTier (MultiLevelProgressive in 012), and 012
        /// serves its in-game wins from InGame (sap) and LightningLink (wap).
        /// </summary>
        SingleTier = Single,
        MultiTier = Multi,
        MultiLevelProgressive = Multi,
        InGame = Sap,
        LightningLink = Wap
    }
}
