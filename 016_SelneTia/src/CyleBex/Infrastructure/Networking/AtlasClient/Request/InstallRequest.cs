/*
 * Holds the parameters for an install call: client and version, several device identifiers, a
 * device-info dictionary, OS and capability level, API token and language.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public class InstallRequest
    {
        public InstallRequest()
        {

        }

        public string Client { get; set; }

        public string Version { get; set; }

        public string DeviceId { get; set; }

        public string DeviceIdThree { get; set; }

        public IDictionary<string, string> DeviceInfo { get; set; }

        public string DeviceOs { get; set; }

        public string DeviceHighLevel { get; set; }

        public string ApiToken { get; set; }

        public string Language { get; set; }
    }
}
