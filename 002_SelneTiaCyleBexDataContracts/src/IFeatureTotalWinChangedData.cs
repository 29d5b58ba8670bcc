/*
 * Response after a feature total win change: an error slot plus the player.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IFeatureTotalWinChangedData : IErrorableData
    {
        IPlayer User { get; }
    }
}
