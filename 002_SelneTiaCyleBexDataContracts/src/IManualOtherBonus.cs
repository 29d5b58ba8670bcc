namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Manually granted bonus of the "other" kind.
    /// </summary>
    public interface IManualOtherBonus : IManualBonus
    {
    }
}
