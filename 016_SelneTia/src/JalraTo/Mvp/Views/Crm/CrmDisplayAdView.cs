using UnityEngine;
using SelneTia.JalraTo.Mvp.Presenters.Crms;

namespace SelneTia.JalraTo.Mvp.Views.Crm
{
    /// <summary>
    /// While an ad is requested, the image is hidden and the loader is shown.
    /// </summary>
    public class CrmDisplayAdView : GenericCrmImageView<CrmDisplayAdPresenter>
    {
        public GameObject AdLoader;

        protected override void Awake()
        {
            base.Awake();
            Presenter.AdRequested += OnAdRequested;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Unsubscribes in OnDisable while subscribing in Awake, so once disabled and
            // re-enabled it no longer gets AdRequested.
            Presenter.AdRequested -= OnAdRequested;
        }

        private void OnAdRequested()
        {
            Image.gameObject.SetActive(false);
            AdLoader.SetActive(true);
        }
    }
}
