namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Instant reward bonus; every field comes from IRewardBonus.
    /// </summary>
    public interface IInstantRewardBonus : IRewardBonus
    {
    }
}
