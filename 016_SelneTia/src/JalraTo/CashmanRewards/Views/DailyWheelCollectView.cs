/*
 * Hosts the daily wheel collect result. On Awake it loads either the coins-won popup or the
 * jackpot popup from an asset path, depending on whether the presenter reports a vault win. It
 * then places the loaded prefab under this object with the prefab's own RectTransform layout.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    public class DailyWheelCollectView : Framework.Mvp.ViewBehaviour<DailyWheelCollectPresenter>
    {
        #region Constants

        /// <summary>
        /// Asset paths passed to AssetModel.LoadAsset; the jackpot path is used when
        /// Presenter.IsVault is true.
        /// </summary>
        private const string PopupCoinWonURL = @"ui/DailyWheel_CoinsWonBonus";
        private const string PopupJackPotURL = @"ui/DailyWheel_JackpotWon";

        #endregion
        #region Unity Members
        public GameObject PopupCoinWon;
        public GameObject PopupJackPot;
        #endregion

        private void InstantiateSubView()
        {
            InstantiateFromBundle();
        }

        private void InstantiateFromPrefabLink()
        {
            var prefabToInstantiate = PopupCoinWon as Object;

            if (Presenter.IsVault)
                prefabToInstantiate = PopupJackPot;

            InstantiateSubView(prefabToInstantiate);
        }

        private void InstantiateFromBundle()
        {

            var assetURL = PopupCoinWonURL;

            if (Presenter.IsVault)
                assetURL = PopupJackPotURL;

            // Loading is asynchronous: the popup appears only when the promise resolves, and a
            // failed load logs an error and shows nothing.
            AssetModel.LoadAsset<Object>(assetURL, true, true)
                .Then(obj =>  
                {
                    InstantiateSubView(obj);
                })
                .Fail(exp =>  
                {
                    Log.Error("DailyWheelCollectView", "Error loading asset "+exp.Message);
                });
        }

        /// <summary>
        /// The object passed in must be a GameObject with a RectTransform, since both casts are
        /// used without a check.
        /// </summary>
        private void InstantiateSubView(Object prefabToinstantiate)
        {
            var go = Instantiate(prefabToinstantiate) as GameObject;
            var rectTransform = go.transform as RectTransform;
            var prefabRectTransform = (prefabToinstantiate as GameObject).GetComponent<RectTransform>();

            // After parenting, the scale, position, size and anchors are copied from the prefab,
            // so the child sits where the prefab was laid out.
            rectTransform.SetParent(transform);
            rectTransform.localScale = prefabRectTransform.localScale;
            rectTransform.localPosition = prefabRectTransform.localPosition;
            rectTransform.anchoredPosition = prefabRectTransform.anchoredPosition;

            rectTransform.sizeDelta = prefabRectTransform.sizeDelta;
            rectTransform.anchorMax = prefabRectTransform.anchorMax;
            rectTransform.anchorMin = prefabRectTransform.anchorMin;

            // Instantiate adds "(Clone)" to the name, so the prefab's name is put back.
            go.name = prefabToinstantiate.name;
        }
        public void Awake()
        {
            InstantiateSubView();
        }
    }
}
