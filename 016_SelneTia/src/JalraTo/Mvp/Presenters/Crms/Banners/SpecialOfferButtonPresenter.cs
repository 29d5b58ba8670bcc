/*
 * Exposes the banner model's CRM banner to a special-offer button, so a view can bind to it, click
 * it and read its countdown. A click is recorded on the banner and, for a concrete CrmBanner, a
 * show action is queued in the actions model.
 */
namespace SelneTia.JalraTo.Mvp.Presenters.Crms.Banners
{
    using Models.Actions;
    using Models.Actions.Concrete.Common.Crms;
    using Models.Crms;

    using SelneTia.Framework.Mvp.Models.Crms.Data;

    public class SpecialOfferButtonPresenter : PresenterBehaviour
    {
        protected ICashmanCrmBannerModel CrmBannerModel { get { return Locator.Get<ICashmanCrmBannerModel>(); } }
        private ActionsModel ActionsModel { get { return Locator.Get<ActionsModel>(); } }
        
        public BindableProperty<ICrmBanner> SpecialOffer
        {
            get { return CrmBannerModel.CrmBanner; }
        }

        public CrmBanner SpecialOfferValue
        {
            get { return SpecialOffer.Value as CrmBanner; }
        }
        
        public void ShowSpecialOffer()
        {
            SpecialOffer.Value.ClickBanner();
            // Any other ICrmBanner type still gets ClickBanner but no show action.
            if (SpecialOfferValue != null)
            {
                ActionsModel.AddAction(new ShowCrmAction(SpecialOfferValue));
            }
        }

        public int SecondsRemaining
        {
            get
            {
                if (SpecialOfferValue != null)
                {
                    // The cast truncates toward zero, so 59.9 seconds left shows as 59.
                    return (int)SpecialOfferValue.TimeLeft.TotalSeconds;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
