/*
 * Collects the distinct, lower-cased names of the sprite atlases that belong to one bundle, and is
 * serializable so Unity can save the list. AddAssets narrows asset paths down to atlas files and
 * passes each name to AddAtlas, which skips names already present. GetAtlases returns the list as
 * a new array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Bundle atlas info.
    /// Keeps track of atlases in bundle.
    /// </summary>
    [Serializable]
    public class BundleAtlasInfo
    {
        public string BundleNameNoVariant;

        private const string AtlasExtension = ".spriteatlas";

        [SerializeField]
        private List<string> _atlases = new List<string>();

        public BundleAtlasInfo(string nameNoVariant)
        {
            BundleNameNoVariant = nameNoVariant;
        }

        public void AddAtlas(string atlas)
        {
            if (!_atlases.Contains(atlas))
            {
                _atlases.Add(atlas);
            }
        }

        public void AddAssets(string[] assets)
        {
            if (assets != null && assets.Length > 0)
            {
                foreach (var s in assets)
                {
                    var ext = Path.GetExtension(s);
                    if (ext.Contains(AtlasExtension))
                    {
                        var atlasName = Path.GetFileName(s);
                        // Strips the extension and lower-cases the name, so
                        // "Assets/UI/Icons.spriteatlas" becomes "icons". Replace removes every
                        // occurrence of the extension text in the file name.
                        atlasName = atlasName.Replace(AtlasExtension, string.Empty).ToLower();
                        AddAtlas(atlasName);
                    }
                }
            }
        }

        public string[] GetAtlases()
        {
            return _atlases.ToArray();
        }
    }
}
