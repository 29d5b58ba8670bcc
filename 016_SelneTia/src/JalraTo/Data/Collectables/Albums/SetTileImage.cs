/*
 * Serialized pairing of a set's asset id with its background and foreground sprite bundle paths,
 * filled in the editor or through the constructor.
 */
using System.Collections.Generic;
using JalraTo.Data.Editor.Serializable;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Albums
{
    [System.Serializable]
    internal class SetTileImage : ISetTileImage
    {
        [SerializeField]
        private int _assetId;

        [BundledAssetPath(typeof(Sprite))]
        [SerializeField]
        private string _imagePath;
        
        [BundledAssetPath(typeof(Sprite))] [SerializeField]
        private string _foregroundImageAssetPath;

        /// <summary>
        /// Built on the first read of AssetPaths and reused afterwards: background path first,
        /// foreground second. It is private without SerializeField, so Unity does not save it.
        /// </summary>
        private IEnumerable<string> _assetPaths;

        public SetTileImage(int assetId, string imagePath, string foregroundImagePath)
        {
            _assetId = assetId;
            _imagePath = imagePath;
            _foregroundImageAssetPath = foregroundImagePath;
        }

        public int AssetId => _assetId;
    
        public IEnumerable<string> AssetPaths => _assetPaths ?? (_assetPaths = new [] {ImageAssetPath, ForegroundImageAssetPath});

        public string ImageAssetPath
        {
            get { return _imagePath; }
        }

        public string ForegroundImageAssetPath
        {
            get
            {
                return _foregroundImageAssetPath;
            }
        }
    }
}
