using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.Assets
{
    /// <summary>
    /// Loading several assets as one: the other half of the partial AssetModel.
    /// </summary>
    public partial class AssetModel
    {
        /// <summary>
        /// Loads every asset the way LoadAsset loads one. The promise gives the assets in the order
        /// of the urls once all have loaded, fails with the first failure, and reports the average
        /// progress.
        /// </summary>
        public IPromise<List<T>> LoadAsset<T>(IEnumerable<String> assetUrls, bool asyncMode = true, bool useCache = false) where T : UnityEngine.Object
        {
            var outcome = new Promise<List<T>>();
            var urls = assetUrls.ToList();
            var assets = new T[urls.Count];
            var progress = new float[urls.Count];
            int loaded = 0;

            if (urls.Count == 0)
            {
                outcome.Dispatch(new List<T>());
                return outcome;
            }

            for (int i = 0; i < urls.Count; i++)
            {
                int index = i;
                LoadAsset<T>(urls[i], asyncMode, useCache)
                    .Then(asset =>
                    {
                        assets[index] = asset;
                        if (++loaded == urls.Count)
                        {
                            outcome.Dispatch(assets.ToList());
                        }
                    })
                    .Fail(outcome.ReportFail)
                    .Progress(value =>
                    {
                        progress[index] = value;
                        outcome.ReportProgress(progress.Sum() / urls.Count);
                    });
            }

            return outcome;
        }
    }
}
