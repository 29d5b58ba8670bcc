/*
 * Picks every coin pile range containing the coin amount, loads its prefab asynchronously,
 * instantiates it under this container and passes its Animator to the callback. Both public
 * overloads only wrap their asset model in a loader function, so selection and instantiation live
 * in the private method. Overlapping ranges give several piles and several callbacks; no matching
 * range gives none.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets;
using AssetModel = SelneTia.Framework.Mvp.Models.Assets.AssetModel;
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
    public class CoinPileContainer : MonoBehaviour
    {
        public CoinPileRange[] CoinPile;

        public void InstanciateCoinPile(AssetModel assetModel, long coinAmount, System.Action<Animator> callback)
        {
            InstanciateCoinPile(url => assetModel.LoadAsset<Object>(url, true, true), coinAmount, callback);
        }

        /// <summary>
        /// The same pile, loaded through the application's asset model.
        /// </summary>
        public void InstanciateCoinPile(IAssetModel assetModel, long coinAmount, System.Action<Animator> callback)
        {
            InstanciateCoinPile(url => assetModel.LoadAsset<Object>(url, true, true), coinAmount, callback);
        }

        private void InstanciateCoinPile(System.Func<string, IPromise<Object>> loadAsset, long coinAmount, System.Action<Animator> callback)
        {
            foreach (var item in CoinPile)
            {
                if (item.IsCoinAmountInRange(coinAmount))
                {
                    loadAsset(item.CoinPileURL).Then(obj =>
                    {
                        // Passing false places the pile by its local transform relative to this
                        // container rather than keeping its world position.
                        var pile = Instantiate(obj, transform, false) as GameObject;
                        if (callback != null)
                            callback(pile.GetComponent<Animator>());
                    }).Fail(exp =>
                    {
                        // A failed load is only logged; the callback is not invoked for it.
                        Log.Error("CoinPileContainer", "Error loading asset " + exp.Message);
                    });
                }
            }
        }
    }
}
