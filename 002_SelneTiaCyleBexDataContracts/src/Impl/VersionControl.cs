/*
 * Reads version-upgrade information. The payload holds a "required" node, an "optional" node, or
 * neither, and its details are read from whichever one is chosen. IsRequired records which node
 * was used.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class VersionControl : IVersionControl, IJSonReadable
    {
        public bool IsRequired { get; private set; }
        public string Version { get; private set; }
        public string UpgradeUrl { get; private set; }
        public string Message { get; private set; }
        public string ReleaseNotes { get; private set; }

        private const string VersionKey = "version";
        private const string RequiredKey = "required";
        private const string OptionalKey = "optional";
        private const string UpgradeUrlKey = "upgrade_url";
        private const string MessageKey = "message";
        private const string ReleaseNotesKey = "release_notes";

        /// <summary>
        /// If both keys are present, "optional" is checked second and wins, so IsRequired ends
        /// false. If neither is present, node stays null and every property keeps its default:
        /// false and null strings.
        /// </summary>
        public void Read(IJSonObject input)
        {
            IJSonObject node = null;
            if (input.Contains(RequiredKey))
            {
                node = input[RequiredKey];
                IsRequired = true;
            }

            if (input.Contains(OptionalKey))
            {
                node = input[OptionalKey];
                IsRequired = false;
            }

            // Each detail inside the chosen node is optional and stays null when its key is
            // missing.
            if (node != null)
            {
                if (node.Contains(VersionKey))
                {
                    Version = node[VersionKey].StringValue;
                }
                if (node.Contains(UpgradeUrlKey))
                {
                    UpgradeUrl = node[UpgradeUrlKey].StringValue;
                }
                if (node.Contains(MessageKey))
                {
                    Message = node[MessageKey].StringValue;
                }
                if (node.Contains(ReleaseNotesKey))
                {
                    ReleaseNotes = node[ReleaseNotesKey].StringValue;
                }
            }
        }
    }
}
