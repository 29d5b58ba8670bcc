namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Lightning head-start bonus; every field comes from IBonus.
    /// </summary>
    public interface ILightningHeadStartBonus : IBonus
    {
    }
}
