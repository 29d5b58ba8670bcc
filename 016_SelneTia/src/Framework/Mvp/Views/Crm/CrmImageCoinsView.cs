/*
 * Skips the base OnEnable and binds the close button to Dismiss and the image to a handler. That
 * handler locks both buttons, records the click, then dismisses once the coin burst's animation
 * completes.
 */
using UnityEngine.Scripting;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.View;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Presenters.Crm;
using UnityEngine.UI;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class CrmImageCoinsView : GenericCrmImageView<CrmImageCoinsPresenter>
    {
        public CoinBurst CoinBurst;

        protected override void OnEnable()
        {
            CloseButton.onClick.AddListener(Presenter.Dismiss);
            ImageButton.onClick.AddListener(OnClickedImage);
        }

        private void OnClickedImage()
        {
            CloseButton.interactable = false;
            ImageButton.interactable = false;

            // Reaches the coins presenter's override through Clicked(null), so the click is
            // recorded without going back.
            Presenter.Clicked();

            CoinBurst.AnimationCompletedAction += Presenter.OnDismiss;
            CoinBurst.Go();
        }
    }
}
