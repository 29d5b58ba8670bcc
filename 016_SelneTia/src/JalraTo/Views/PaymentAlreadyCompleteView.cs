/*
 * On enable, puts the server balance in place of a "{balance value}" placeholder and sends
 * Continue clicks to the presenter after a click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Views
{
	public class PaymentAlreadyCompleteView : Mvp.Views.ViewBehaviour<PaymentAlreadyCompletePresenter>
	{
		public Text BalanceText;
		public Button ButtonContinue;

		void OnEnable()
		{
			// The replacement rewrites the text itself, so a later enable finds no placeholder and
			// keeps the first balance.
			BalanceText.text = BalanceText.text.Replace("{balance value}", Presenter.ServerBalance.ToString("n0"));
			ButtonContinue.onClick.AddListener(OnButtonContinue);
		}

		void OnButtonContinue()
		{
			PlayClip("Button Click");
			Presenter.ProcessButtonContinue();
		}
	}
}
