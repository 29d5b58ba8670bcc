/*
 * Wires the close and image buttons for an allocated item without calling the base OnEnable. For
 * coin items a tap locks both buttons and hands the presenter's Clicked to a coin burst; other
 * items call Clicked directly.
 */
using SelneTia.Framework.Mvp.Presenters.Crm;
using UnityEngine.Scripting;
using SelneTia.JalraTo.Fx;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class CrmImageAllocatedItemView : GenericCrmImageView<CrmImageAllocatedItemPresenter>
    {
        public CoinBurst CoinBurst;

        protected override void OnEnable()
        {
            // The dismiss listener is added only if the close button is active, which
            // ShowCloseButton decides.
            if (CloseButton.gameObject.activeInHierarchy)
            {
                CloseButton.onClick.AddListener(Presenter.Dismiss);
            }

            SetOnClickImageCall();
        }

        private void SetOnClickImageCall()
        {
            if (Presenter.HasCoins.Value)
            {
                ImageButton.onClick.AddListener(OnClickedImage);
            }
            else
            {
                ImageButton.onClick.AddListener(Presenter.Clicked);
            } 
        }

        private void OnClickedImage()
        {
            CloseButton.interactable = false;
            ImageButton.interactable = false;

            CoinBurst.Go(Presenter.Clicked);
        }
    }
}
