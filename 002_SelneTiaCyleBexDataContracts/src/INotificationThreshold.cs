/*
 * Pairs a threshold name with a float percentage.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface INotificationThreshold
    {
        string ThresholdName { get; }
        
        float ThresholdPercentage { get; }    
    }
}
