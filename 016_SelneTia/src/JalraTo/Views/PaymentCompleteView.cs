/*
 * Shows the amounts of a completed purchase. On each transaction update from the presenter, it
 * writes the display balance, purchased coins and new balance. Continue closes the view and plays
 * a click sound.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
	public class PaymentCompleteView : Mvp.Views.ViewBehaviour<PaymentCompletePresenter>
	{
		public Button ButtonContinue;

		public GameObject MultiplierRow;
		public Text DisplayBalance;
		public Text Multiplier;
		public Text PurchasedCoins;
		public Text NewBalance;
		
		private void OnEnable()
		{
			ButtonContinue.onClick.AddListener(Presenter.OnCloseView);
			// Runtime listeners run in the order added: the presenter's close first, then the
			// sound.
			ButtonContinue.onClick.AddListener(PlayButtonClickSound);

			Presenter.OnPaymentTransactionUpdate += OnPaymentTransactionUpdate;	
		}

		private void OnDisable()
		{
			Presenter.OnPaymentTransactionUpdate -= OnPaymentTransactionUpdate;
		}
		
		private void OnPaymentTransactionUpdate()
		{
			// All three amounts are grouped by thousands with no decimals.
			DisplayBalance.text = Presenter.DisplayBalance.ToString("n0");;
			PurchasedCoins.text = Presenter.PurchasedCoins.ToString("n0");
			NewBalance.text = Presenter.NewBalance.ToString("n0");
		}
		
		public void OnCloseView()
		{
			Presenter.OnCloseView();
		}
	
		private void PlayButtonClickSound()
		{
			PlayClip("Button Click");
		}
	}
}
