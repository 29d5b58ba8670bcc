using System;

namespace SelneTia.Framework.Mvp.Models.Assets.Info
{
    /// <summary>
    /// Data container to store asset info.
    /// </summary>
    public class AssetResourcesInfo : AssetInfo
    {
        public string AssetPath;

        /// <summary>
        /// Если нет explicitly указанного пути к ресурсу
        /// в данной версии это значит что ресурс резидент а файле со списком ресурсов
        /// </summary>
        public AssetResourcesInfo(string key)
            : base(key)
        {
            Type = AssetType.Resources;
            AssetPath = key;
        }

        public AssetResourcesInfo(string key, string resourceUrl)
            : base(key)
        {
            Type = AssetType.Resources;
            AssetPath = resourceUrl;
        }
    }
}
