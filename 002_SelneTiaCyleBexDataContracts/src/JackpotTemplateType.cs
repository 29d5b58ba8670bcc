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
        /// Marks the end of the list; keep it after real types.
        /// </summary>
        MaxJackpotTemplateType
    }
}
