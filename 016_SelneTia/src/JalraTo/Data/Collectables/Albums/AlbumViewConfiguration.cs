/*
 * Editor-created album configuration that holds serialized set tile images. Its asset paths are
 * the flattened background and foreground paths of every tile, and the same tiles are exposed for
 * building lookups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Albums
{
    [CreateAssetMenu(fileName = "AlbumConfiguration", menuName = "SelneTia/Collectables/Data/Album Configuration")]
    public class AlbumViewConfiguration : AbstractViewConfiguration, IAlbumViewConfiguration
    {
        private const int DefaultAssetId = 0;

        [SerializeField]
        private SetTileImage[] _setTileImages;

        public IEnumerable<string> SetImageAssetPaths
        {
            get
            {
                // Flattened into a new array on each read, with two entries per tile: background
                // first, then foreground.
                return _setTileImages.SelectMany(setTileImage => setTileImage.AssetPaths).ToArray();
            }
        }

        public override IEnumerable<string> AssetPaths
        {
            get { return SetImageAssetPaths; }
        }

        public IEnumerable<ISetTileImage> SetTileImages
        {
            get { return _setTileImages; }
        }
    }
}
