namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Single jackpot template; every field comes from IJackpotTemplate.
    /// </summary>
    public interface IJackpotSingleTemplate : IJackpotTemplate
    {
    }
}
