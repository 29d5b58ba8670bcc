using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Info
{
    public class AssetResourcesInfo : AssetInfo
    {
        /// <summary>
        /// The directory location of our resource. this is in the RESOURCES FOLDER
        /// </summary>
        public string AssetPath;

        public AssetResourcesInfo(string key) : base(key)
        {
            Type = AssetType.Resources;
            // With no separate url, the key is also used as the Resources path.
            AssetPath = key;
        }

        public AssetResourcesInfo(string key, string resourceUrl) : base(key)
        {
            Type = AssetType.Resources;
            // Lets the lookup key differ from the Resources path it loads from.
            AssetPath = resourceUrl;
        }

    }
}
