/*
 * Link-game variant of the 2D ticker: it parents the instantiated prefab, restores the prefab's
 * RectTransform layout and hands the first UIVertexModifier under this view to the slot mediator.
 * After the base handler is built, it swaps in the mediator's TopBarText as the top-tier text.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class LightningJackpotTicker2DView : JackpotTicker2DView
    {
        public CashManLightningLinkSlotMediator LightningLinkSlotMediator;

        #region Implementation
        protected override void CreateJackpotHandler()
        {
            base.CreateJackpotHandler();
            // The base method has already filled the texts once, so the mediator's TopBarText
            // first receives a value on the next presenter value change.
            if (JackpotHandler is LightningLinkJackpotHandler<Text>)
            {
                LightningLinkJackpotHandler<Text> jackpotHandler = (LightningLinkJackpotHandler<Text>)JackpotHandler;
                jackpotHandler.SetLightningJackpotText(LightningLinkSlotMediator.TopBarText);
            }
        }

        protected override void InstantiateJackpot()
        {
            CheckGFXToBeRemoved();

            _jackpotObject = Instantiate(JackpotPrefab);
            // Parenting keeps the world placement here, so the RectTransform fields are copied
            // from the prefab afterwards to restore its local layout.
            _jackpotObject.transform.SetParent(transform);
            CopyRectTransformFromPrefab(_jackpotObject, JackpotPrefab);

            // Searches this view and its active children, which now include the new instance; the
            // first modifier found is passed on.
            Libraries.UIExtensions.UIVertexModifier vertexModifier = gameObject.GetComponentInChildren<Libraries.UIExtensions.UIVertexModifier>();
            LightningLinkSlotMediator.AddVertexModifier(vertexModifier);

            GFXCreated();
        }

        private void CopyRectTransformFromPrefab(GameObject obj, GameObject prefab)
        {
            RectTransform prefabRectTransform = prefab.GetComponent<RectTransform>();
            RectTransform objRectTransform = obj.GetComponent<RectTransform>();

            objRectTransform.pivot = prefabRectTransform.pivot;
            objRectTransform.localScale = prefabRectTransform.localScale;
            objRectTransform.localPosition = prefabRectTransform.localPosition;
            objRectTransform.localRotation = prefabRectTransform.localRotation;
            objRectTransform.sizeDelta = prefabRectTransform.sizeDelta;
            objRectTransform.anchorMin = prefabRectTransform.anchorMin;
            objRectTransform.anchorMax = prefabRectTransform.anchorMax;
            objRectTransform.offsetMax = prefabRectTransform.offsetMax;
            objRectTransform.offsetMin = prefabRectTransform.offsetMin;
        }
        #endregion //Implementation
    }
}
