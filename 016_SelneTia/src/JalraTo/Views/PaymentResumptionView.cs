using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
	public class PaymentResumptionView : ViewBehaviour<PaymentResumptionPresenter>
	{

		public void OnClickPaymentResumption()
		{
			PlayClip("Button Click");
			Presenter.GoToPaymentResumptionProcessing();
		}
	}
}
