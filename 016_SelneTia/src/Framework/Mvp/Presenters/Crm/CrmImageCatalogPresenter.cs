/*
 * Builds catalog data from a catalog target. When a product is chosen, it records the CRM click
 * and enters the shop gate with the product, the catalogs and the offer id. A tap on the image
 * itself does nothing.
 */
using System.Linq;

using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Core;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class CrmImageCatalogPresenter : GenericCrmPresenter
    {
        private readonly MutableBindableProperty<CatalogData> _catalogData = new MutableBindableProperty<CatalogData>();

        public BindableProperty<CatalogData> Catalogs
        {
            get { return _catalogData; }
        }

        public override void Clicked()
        {
        }

        public override void Initialize(SelneTia.CyleBex.Domain.Crm.ICrmItem crm)
        {
            base.Initialize(crm);

            var target = crm.DeliveryMethod.Target as ICrmCatalogTarget;
            var catalogCollection = target.Catalogs;

            // Catalog takes the first non-upsale catalog and throws if there is none;
            // UpsaleCatalog is null when no upsale catalog exists.
            var container = new CatalogData()
            {
                Catalog = catalogCollection.First(catalog => catalog.Type != CatalogType.Upsale),
                UpsaleCatalog = catalogCollection.FirstOrDefault(catalog => catalog.Type == CatalogType.Upsale)
            };
            _catalogData.Set(container);
        }

        public void ClickProduct(string productId)
        {
            Tuple<string, ICatalogData, string> parameters = Tuple.Create<string, ICatalogData, string>(productId, Catalogs.Value, CrmModel.Crm.Value.OfferId);
            CrmModel.ClickCrm(null);
            EnterGate(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.ToShop, parameters);
        }
    }

    public class CatalogData : ICatalogData
    {
        public ICatalog Catalog { get; set; }
        public ICatalog UpsaleCatalog { get; set; }
        /// <summary>
        /// Only the main catalog is listed here; the upsale catalog is reachable only through its
        /// own property.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ICatalog> Catalogs { get { return new[] { Catalog }; } }
        /// <summary>
        /// Always null, so this container never reports an error.
        /// </summary>
        public IError Error { get { return null; } }
    }
}
