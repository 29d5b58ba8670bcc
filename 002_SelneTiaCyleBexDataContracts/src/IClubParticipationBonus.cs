namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Club participation bonus; every field comes from IBonus.
    /// </summary>
    public interface IClubParticipationBonus : IBonus
    {
    }
}
