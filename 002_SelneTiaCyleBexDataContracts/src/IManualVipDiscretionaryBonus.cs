namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Manually granted discretionary VIP bonus.
    /// </summary>
    public interface IManualVipDiscretionaryBonus : IManualBonus
    {
    }
}
