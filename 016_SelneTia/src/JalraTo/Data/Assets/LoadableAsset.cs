/*
 * Loads one asset from the subclass's AssetPath through IAssetModel and keeps it for reuse.
 * Dispose destroys the kept asset.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Promises;
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Assets
{
    public abstract class LoadableAsset<T> : IDisposable where T : UnityEngine.Object
    {
        private T _asset;

        public T Asset { get { return _asset; } }

        protected abstract string AssetPath { get; }

        public IPromise<T> LoadAsset(IAssetModel assetModel, bool async = true, bool useCache = true)
        {
            var outcome = new Promise<T>();

            // Once an asset is loaded, later calls resolve at once with it and skip the model. A
            // failed load leaves _asset null, so the next call tries again.
            if (_asset != null)
            {
                outcome.Dispatch(_asset);
            }
            else
            {
                UnityEngine.Debug.Log("LoadableAsset loadAsset " + AssetPath + " async  " + async + "  useCache " + useCache);
                assetModel.LoadAsset<T>(AssetPath, async, useCache)
                    .Then(delegate (T asset)
                    {
                        _asset = asset;
                        outcome.Dispatch(_asset);
                    })
                    .Fail(outcome.ReportFail);
            }
           
            return outcome;
        }

        public void Dispose()
        {
            // The asset is destroyed through GameObject.Destroy, but the _asset field itself is
            // not cleared.
            GameObject.Destroy(_asset);
        }
    }
}
