/*
 * Reads the liveops server and show URLs. Both keys are optional: a missing key leaves its
 * property null, and a second Read keeps the earlier value for any key the new object lacks.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LiveOpsConfiguration : ILiveOpsConfiguration, IJSonReadable
    {
        private const string LiveOpsServerUrlKey = "liveops_server_url";
        private const string LiveOpsShowUrlKey = "liveops_show_url";

        public string LiveOpsServerURL { get; private set; }

        public string LiveOpsShowURL { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(LiveOpsServerUrlKey))
            {
                LiveOpsServerURL = input[LiveOpsServerUrlKey].StringValue;
            }

            if (input.Contains(LiveOpsShowUrlKey))
            {
                LiveOpsShowURL = input[LiveOpsShowUrlKey].StringValue;
            }
        }
    }
}
