/*
 * Reads one optional string, liveops_resolution, from a JSON object. When the key is absent the
 * property keeps its earlier value, which is null on a fresh instance.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.DeviceData.Impl
{
    internal class DeviceData : IJSonReadable, IDeviceData
    {
        private const string LiveOpsResolutionKey = "liveops_resolution";

        public string LiveOpsResolution { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(LiveOpsResolutionKey))
                LiveOpsResolution = input[LiveOpsResolutionKey].StringValue;
        }
    }
}
