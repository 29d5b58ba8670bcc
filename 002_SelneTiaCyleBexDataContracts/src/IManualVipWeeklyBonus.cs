namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Manually granted weekly VIP bonus.
    /// </summary>
    public interface IManualVipWeeklyBonus : IManualBonus
    {
    }
}
