/*
 * Settable record of one game zip asset: download location, signature, local zip and unpacked
 * paths, type and id.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Gdk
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
        public GdkAssetType Type { get; set; }
        public int ID { get; set; }

        public string LocalRawValidatorUrl {
            get {
                // Appends .unzipped, so games/slot gives games/slot.unzipped, and a null
                // LocalRawUrl gives just .unzipped.
                return LocalRawUrl + ".unzipped";
            }
        }
    }
}
