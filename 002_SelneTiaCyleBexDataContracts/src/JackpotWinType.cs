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
        Fixed
    }
}
