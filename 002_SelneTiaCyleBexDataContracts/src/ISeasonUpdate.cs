/*
 * Errorable update that bundles the season, the player and the lightning reward set.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ISeasonUpdate: IErrorableData
    {
        ISeason Season { get; }
        IPlayer User { get; }
        ILightningRewardSet LightningRewardSet { get; }
    }
}
