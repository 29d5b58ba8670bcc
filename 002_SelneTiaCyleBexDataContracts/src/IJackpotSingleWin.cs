namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Single jackpot win; every field comes from IJackpotWin.
    /// </summary>
    public interface IJackpotSingleWin : IJackpotWin
    {
    }
}
