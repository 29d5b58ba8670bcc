/*
 * Describes one downloadable zip asset by name, signature, remote and local paths, type and id;
 * the validator path appends ".unzipped" to LocalRawUrl, so "x/raw" becomes "x/raw.unzipped".
 */
namespace SelneTia.Framework.Mvp.Models.Game.Data.Impl
{
    public class GameZipAsset : IGameZipAsset
    {
        public GameZipAsset()
        {
        }

        public string Name { get; set; }
        public string Signature { get; set; }
        public string DownloadUrl { get; set; }
        public string LocalZipUrl { get; set; }
        public string LocalRawUrl { get; set; }
        public string LocalRawDirectoryUrl { get; set; }
        public GameAssetType Type { get; set; }
        public int ID { get; set; }

        public string LocalRawValidatorUrl
        {
            get { return LocalRawUrl + ".unzipped"; }
        }
    }

}
