/*
 * Builds the shop list once the presenter reports the catalogue loaded. It creates one prefab
 * instance per product, picking among four templates by first-time-deposit status and the A/B
 * design flag. Each product gets a coin-image number that counts up or down depending on whether
 * the first product holds fewer game coins than the second. Each buy click disables all buttons,
 * plays the click sound, and calls the presenter only after the clip's length. The list of buy
 * buttons lets OnUIEnabledChanged lock and unlock them together with the close button. The
 * catalogue handler unsubscribes itself after one build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Mvp.Views
{
	public class ShopView : ViewBehaviour<ShopPresenter>
	{
		public Button ButtonClose;
		public GameObject ShopLoader;
		public GameObject ShopContainer;
		public GameObject ShopProduct;
		public GameObject ShopProductFirstTime;
        public GameObject ShopProductOld;
        public GameObject ShopProductFirstTimeOld;
		/// <summary>
		/// Filled as product views are created and reset in each OnEnable. OnUIEnabledChanged
		/// toggles every button in it.
		/// </summary>
		private List<Button> _buyButtons;

        /// <summary>
        /// Takes the counter by ref, so each step changes OnCatalogueLoad's local productCoinsId
        /// directly.
        /// </summary>
        private delegate void UpdateProductCoinId(ref int CoinId);
        private UpdateProductCoinId updateProductCoinId; 

		public void OnEnable()
		{
			_buyButtons = new List<Button>();
			UIEnabled.OnChange += OnUIEnabledChanged;
			Presenter.OnCatalogueLoad += OnCatalogueLoad;
			ButtonClose.onClick.AddListener(OnCloseView);
		}

		public void OnDisable()
		{
			UIEnabled.OnChange -= OnUIEnabledChanged;
			Presenter.OnCatalogueLoad -= OnCatalogueLoad;
			ButtonClose.onClick.RemoveListener(OnCloseView);
		}

        /// <summary>
        /// Returns the products in their original order. Its real work is setting the starting
        /// number and the step direction through productCoinsId and updateProductCoinId.
        /// </summary>
        private IEnumerable <IStoreProduct> GetProductsSequence(ICollection<IStoreProduct> products, int count, ref int productCoinsId)
        {
            IEnumerable <IStoreProduct> output = products;
         
            // The first two products decide the numbering direction; a single product is compared
            // with itself.
            GetInitialProductsCoinsId(products.FirstElement(),products.Count > 1 ? products.ElementAt(1) : products.FirstElement(), products.Count, ref productCoinsId);
       

            return output;

        }

        private void GetInitialProductsCoinsId(IStoreProduct firstProduct,IStoreProduct secondProduct, int productsCount, ref int productCoinsId)
        {
            // Amounts 100, 500, 1000 start at 1 and count up to 1, 2, 3. Amounts 1000, 500, 100,
            // equal amounts, or a single product start at the product count and count down, giving
            // 3, 2, 1, or 1 for one product.
            if (firstProduct.GameAmount < secondProduct.GameAmount)
            {
                productCoinsId = 1;
                updateProductCoinId = UpdateProductCoinAscend;
            }
            else
            {
                productCoinsId = productsCount;
                updateProductCoinId = UpdateProductCoinDescend;
            }

        }
        private void UpdateProductCoinAscend(ref int CoinId)
        {
            CoinId++;
        }

        private void UpdateProductCoinDescend(ref int CoinId)
        {
            CoinId--;
        }
        

		private void OnCatalogueLoad()
		{
			ShopLoader.SetActive(false);
            
            // Overwritten by GetProductsSequence before it is used.
            int productCoinsId = 0;
            
			ICollection<IStoreProduct> products = Presenter.GetCatalog().Products.Values;
            IEnumerable<IStoreProduct> prods = GetProductsSequence(products, products.Count, ref productCoinsId);
            bool isAbTestCoinDesignV2 = Presenter.IsAbTestCoinDesignV2();
            using (IEnumerator<IStoreProduct> enumerator = prods.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IStoreProduct shopProduct = enumerator.Current;
                    GameObject shopProductUi = GetShopProduct(shopProduct, isAbTestCoinDesignV2);

                    RectTransform shopProductContainer = Instantiate(shopProductUi).GetComponent<RectTransform>();
                    // Passing false keeps the prefab's local layout values under the container,
                    // and SetAsLastSibling keeps catalogue order on screen.
                    shopProductContainer.SetParent(ShopContainer.transform, false);
                    shopProductContainer.SetAsLastSibling();

                    ShopProductView shopProductView = shopProductContainer.GetComponent<ShopProductView>();
                    shopProductView.UpdateView(shopProduct, productCoinsId, isAbTestCoinDesignV2);
                    // The lambda captures this iteration's view, so each button buys its own
                    // product.
                    shopProductView.BuyButton.onClick.AddListener(() => OnBuyProductClick(shopProductView.Product));
                    _buyButtons.Add(shopProductView.GetComponentInChildren<Button>());
                  // Moves the number to the next product. The direction was fixed by
                  // GetInitialProductsCoinsId.
                  updateProductCoinId(ref productCoinsId);
               }
            }
			// Builds the list only once per subscription. Another catalogue event during this
			// enable would otherwise add a duplicate set, and re-enabling subscribes again.
			Presenter.OnCatalogueLoad -= OnCatalogueLoad;
		}

        /// <summary>
        /// First-time-deposit products use the FirstTime templates. The flag then picks the V2 or
        /// the Old variant of either kind.
        /// </summary>
        private GameObject GetShopProduct(IStoreProduct product, bool isAbTestCoinDesignV2)
        {
            return product.IsFirstTimeDeposit ? (isAbTestCoinDesignV2 ? ShopProductFirstTime : ShopProductFirstTimeOld) 
                                              : (isAbTestCoinDesignV2 ? ShopProduct : ShopProductOld);
        }

		public void OnBuyProductClick(IStoreProduct product)
		{
			Log.Debug(this, string.Format("OnBuyProduct with productId:{0}", product.ProductId));
			// Locks every buy button and the close button, so no second purchase or close can
			// start during the delay.
			OnUIEnabledChanged(false);

			AudioSource source = PlayClip("Button Click");
			// The purchase call waits for the click clip to finish. With a 0.3 s clip,
			// Presenter.OnBuyProduct runs 0.3 s after the click.
			CoroutineScheduler.Instance.RunCoroutine(DelayedCallback(source.clip.length, () => Presenter.OnBuyProduct(product)));
		}

		private System.Collections.IEnumerator DelayedCallback(float time, Action callback)
		{
			yield return new WaitForSeconds(time);
			if (callback != null)
			{
				callback();
			}
		}

		public void OnCloseView()
		{
			// Disabled before the presenter call, so a double click cannot close twice.
			ButtonClose.interactable = false;

			PlayClip("Game Info Message Close");
			Presenter.OnCloseView();
		}

		private void OnUIEnabledChanged(bool value)
		{
			foreach (Button button in _buyButtons)
			{
				button.interactable = value;
			}

			ButtonClose.interactable = value;
		}
	}
}
