/*
 * Mirrors the base banner model's Crm into a bindable property on every ShowBanner and HideBanner
 * event. It also remembers the last banner that was replaced by no banner, so callers can still
 * reach it after it has gone.
 */
using SelneTia.Framework.Mvp.Models.Crms.Impl;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.JalraTo.Mvp.Models.Crms
{
    public class CashmanCrmBannerModel : CrmBannerModel, ICashmanCrmBannerModel
    {
        private ICrmBanner _expiredCrmBanner;
        private readonly MutableBindableProperty<ICrmBanner> _crmBanner = new MutableBindableProperty<ICrmBanner>();

        public CashmanCrmBannerModel()
        {
            ShowBanner += OnBannerValueChanged;
            HideBanner += OnBannerValueChanged;
        }

        public BindableProperty<ICrmBanner> CrmBanner
        {
            get { return _crmBanner; }
        }

        /// <summary>
        /// By default the stored reference is cleared while it is returned, so a second call gives
        /// null; pass false to read it without clearing.
        /// </summary>
        public ICrmBanner GetExpiredCrmBanner(bool clearReference = true)
        {
            ICrmBanner result = _expiredCrmBanner;
            if (clearReference)
            {
                _expiredCrmBanner = null;
            }
            return result;
        }

        private void OnBannerValueChanged()
        {
            // Only a change from a banner to no banner counts as expiry: banner A followed by a
            // null Crm stores A, while A replaced by B stores nothing.
            if (_crmBanner.Value != null && Crm == null)
            {
                _expiredCrmBanner = _crmBanner.Value;
            }
            _crmBanner.Set(Crm);
        }
    }
}
