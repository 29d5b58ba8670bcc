namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Daily reward bonus; every field comes from IRewardBonus.
    /// </summary>
    public interface IDailyRewardBonus : IRewardBonus
    {
    }
}
