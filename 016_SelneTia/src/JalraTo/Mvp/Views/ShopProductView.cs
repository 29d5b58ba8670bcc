/*
 * Fills one row of a coin store list from an IStoreProduct. Awake hides the badges and every coin
 * icon. UpdateView then switches on what the product and row index call for and writes the amounts
 * and price. UpdateView only switches objects on, so calling it again on the same view hides
 * nothing an earlier call showed.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;

using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class ShopProductView : MonoBehaviour
    {
        public Text ItemName;
        public Text OldItemName;
        public GameObject ItemBestValue;
        public GameObject ItemMostPopular;
        public Text ItemPrice;
        public Button BuyButton;
		public GameObject[] CoinIcons;
        public IStoreProduct Product { get; private set; }
        public GameObject Ribbon;

        /// <summary>
        /// Applied to odd rows only; even rows keep the Image's own alpha.
        /// </summary>
        [SerializeField] private float backgroundAlpha = 0.30f;

        private void Awake()
        {
            ItemBestValue.SetActive(false);
            ItemMostPopular.SetActive(false);

			// Turn off the coins
			for (int i = 0; i < CoinIcons.Length; i++)
			{
				CoinIcons[i].SetActive(false);
			}
        }

        public void UpdateView(IStoreProduct product, int id, bool isAbTestCoinDesignV2)
        {
            Product = product;
			
			// Cumulative amount of coins to show
			for (int i = 0; i < id; i++)
			{
				CoinIcons[i].SetActive(true);
			}
			
			// Background alpha for odd entries
			if ((IsViewEntryOdd(id)))
			{
				var background = gameObject.GetComponent<Image>();
				Color backgroundColor = background.color;

				backgroundColor.a = this.backgroundAlpha;
				background.color = backgroundColor;
			}

            if (product.IsBestValue)
            {
                ItemBestValue.SetActive(true);
            }

            if (product.IsMostPopular)
            {
                ItemMostPopular.SetActive(true);
            }

            if (!product.IsFirstTimeDeposit)
            {
	            // The v2 design flag selects CoinBonusAmountPercent, otherwise BonusPercent.
	            // First-time-deposit products never reach the ribbon.
	            float coinBonusAmount = isAbTestCoinDesignV2 ? product.CoinBonusAmountPercent : product.BonusPercent;
                if (coinBonusAmount > 0)
                {
                    Ribbon.SetActive(true);
                    // The int cast truncates, so 12.7 reads as "12% Extra".
                    Ribbon.GetComponentInChildren<Text>().text = (int)coinBonusAmount + "% Extra";
                }
            }
            
			// Groups thousands with no decimals: 1500000 becomes 1,500,000.
			ItemName.text = product.GameAmount.ToString("#,##0");
            ItemPrice.text = Product.LocalizedPriceString;

            // The old amount appears only under the v2 design and when the field is assigned.
            if (OldItemName != null && isAbTestCoinDesignV2)
            {
                OldItemName.gameObject.SetActive(true);
                OldItemName.text = product.OldGameAmount.ToString("#,##0");
            }
        }

        private float GetCoinBonusAmount(IStoreProduct product, bool isAbTestCoinDesignV2)
        {
            // Same selection UpdateView makes inline for the ribbon.
            return isAbTestCoinDesignV2 ? product.CoinBonusAmountPercent : product.BonusPercent;
        }

		private bool IsViewEntryOdd(int id)
		{
			// Negative ids count as odd too, since -3 % 2 is -1.
			return !(id % 2 == 0);
		}
    }
}
