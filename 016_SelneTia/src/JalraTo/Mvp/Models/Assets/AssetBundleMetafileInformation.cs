/*
 * Holds one bundle's name, hash text, CRC and file size as JsonUtility fields. Hash128 parses the
 * Hash text on first read and returns that cached value afterwards.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    [Serializable]
    public class AssetBundleMetafileInformation
    {
        public string BundleName;
        public string Hash;
        public string CRC;
        public long FileSize;
        
        private bool _hashCalculated;
        private Hash128 _Hash128;
        public Hash128 Hash128
        {
            get
            {
                if (!_hashCalculated)
                {
                    _Hash128 = Hash128.Parse(Hash);
                    _hashCalculated = true;
                }
                return _Hash128;
            }
        }
    }
}
