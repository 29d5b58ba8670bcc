/*
 * Holds the three asset paths, fixed at construction, and writes them into a JSON writer as one
 * "assets" object.
 */
using CodeTitans.JSon;

namespace Elrorex.Gdk.Configuration
{
    /// <summary>
    /// Where the unpacked game and the provider's shared game and common files are.
    /// </summary>
    public class GdkAssetConfiguration
    {
        public GdkAssetConfiguration(string gamePath, string providerGamesPath, string providerCommonPath)
        {
            GamePath = gamePath;
            ProviderGamesPath = providerGamesPath;
            ProviderCommonPath = providerCommonPath;
        }

        public string GamePath { get; private set; }
        public string ProviderGamesPath { get; private set; }
        public string ProviderCommonPath { get; private set; }

        /// <summary>
        /// The using block closes the "assets" object when it ends. Null paths are passed to
        /// `WriteMember` as they are.
        /// </summary>
        internal void Write(JSonWriter writer)
        {
            using (writer.WriteObject("assets"))
            {
                writer.WriteMember("gamePath", GamePath);
                writer.WriteMember("providerGamesPath", ProviderGamesPath);
                writer.WriteMember("providerCommonPath", ProviderCommonPath);
            }
        }
    }
}
