namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Turbo reward bonus; every field comes from IRewardBonus.
    /// </summary>
    public interface ITurboRewardBonus : IRewardBonus
    {
    }
}
