/*
 * Base ScriptableObject for view configurations; each subclass supplies the asset paths that make
 * it usable as an asset URL collection.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Data.Assets;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables
{
    public abstract class AbstractViewConfiguration : ScriptableObject, IAssetUrlCollection
    {
        private const string spriteFilter = "t:sprite";
        
        public abstract IEnumerable<string> AssetPaths { get; }
    }
}
