/*
 * When OnClickPaymentResumption is called, plays a click sound, then asks the presenter to move on
 * to payment resumption processing.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
	public class PaymentResumptionView : Mvp.Views.ViewBehaviour<PaymentResumptionPresenter>
	{

		public void OnClickPaymentResumption()
		{
			PlayClip("Button Click");
			Presenter.GoToPaymentResumptionProcessing();
		}
	}
}
