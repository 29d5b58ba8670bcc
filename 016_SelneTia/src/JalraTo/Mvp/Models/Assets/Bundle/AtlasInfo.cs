/*
 * Describes one sprite atlas by its asset name and owning bundle. It loads the atlas once and
 * caches the resulting promise, so repeated requests share it. UnloadAtlas destroys the atlas and
 * clears that cache, so the next LoadAtlas reloads from the bundle.
 */
using System;
using UnityEngine;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine.U2D;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    [Serializable]
    public class AtlasInfo
    {
        public string Name;

        public IAssetBundle AssetBundle;

        private IPromise<SpriteAtlas> _output;

        [SerializeField]
        private SpriteAtlas _atlas;

        public AtlasInfo(string name)
        {
            Name = name;
        }

        public SpriteAtlas Atlas
        {
            get
            {
                return _atlas;
            }
            set { _atlas = value; }
        }

        /// <summary>
        /// The async flag matters only on the first call after construction or UnloadAtlas. The
        /// asynchronous path leaves Atlas unset, so the loaded atlas is then available only through
        /// the promise.
        /// </summary>
        public IPromise<SpriteAtlas> LoadAtlas(bool async = true)
        {
            if (_output != null)
            {
                return _output;
            }
            if (Atlas != null && _output == null)
            {
                _output = new Promise<SpriteAtlas>();
                _output.Dispatch(Atlas);
            }
            else
                if (async)
                {
                    _output = AssetBundle.LoadAssetAsync<SpriteAtlas>(Name);
                }
                else
                {
                    _output = new Promise<SpriteAtlas>();
                    Atlas = AssetBundle.LoadAsset<SpriteAtlas>(Name);
                    _output.Dispatch(Atlas);
                }
            return _output;
        }
        public void UnloadAtlas()
        {
            // Passing true permits DestroyImmediate to destroy asset objects, which a loaded atlas
            // is.
            UnityEngine.Object.DestroyImmediate(Atlas, true);
            _output = null;
            Atlas = null;

        }
    }
}
