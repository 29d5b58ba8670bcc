/*
 * Adds one button for each product of the main catalog when the presenter's catalog data is set;
 * each button sends its product id to ClickProduct.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Presenters.Crm;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class CrmImageCatalogView : GenericCrmImageView<CrmImageCatalogPresenter>
    {
        public LayoutGroup layoutGroup;
        public GameObject buttonPrefab;

        private void CreateButtons(Presenters.Crm.CatalogData catalogs)
        {
            foreach (var product in catalogs.Catalog.Products)
            {
                var instantiatedButton = Instantiate(buttonPrefab, layoutGroup.transform, false);

                var instantiatedButtonChild = instantiatedButton.GetComponentInChildren<Button>();
                // Copied to a local so that each lambda captures its own product's id.
                var productID = product.ProductId;
                if (instantiatedButtonChild != null)
                {
                    instantiatedButtonChild.onClick.AddListener(() => Presenter.ClickProduct(productID));
                }
                else
                {
                    SelneTia.CyleBex.Core.Logging.Log.Warn(this, "The button prefab on the catalog, does not have a button attached. It should!");
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Runs after base.OnEnable, so the close and image buttons are bound first.
            Presenter.Catalogs.AddListenerAndCallIt(CreateButtons);
        }
    }
}
