/*
 * Reads a named threshold and its percentage as a float. Both keys are read without a Contains
 * check, so both must be present.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class NotificationThreshold : INotificationThreshold
    {
        public string ThresholdName { get; private set; }
        public float ThresholdPercentage { get; private set; }

        public void Read(IJSonObject input)
        {
            ThresholdName = input["threshold_name"].StringValue;
            ThresholdPercentage = input["threshold_percentage"].SingleValue;
        }
    }
}
