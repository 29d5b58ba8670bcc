/*
 * Runs the login screen. On wake it starts looping preloader music and fills each label's {amount}
 * placeholder with the presenter's bonus, formatted with group separators and no decimals (25000
 * shows as 25,000 in an English culture). Pressing either login button disables both buttons, so a
 * second press cannot start another login. The buttons come back only when the presenter raises
 * OnLoginCancelled, which the view listens to only while enabled.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.HeartOfVegas.Views
{
	public class SocialLoginView : JalraTo.Mvp.Views.ViewBehaviour<SocialLoginPresenter>
	{
		public Button LoginAsGuestButton;
		public Button LoginToFacebookButton;
		public Text TextCoins;
		public Text TextFacebook;

		void Awake()
		{
			PlayClip("Preloader Music", 0, true, AudioGroups.Music, 1);

			var text = Presenter.FacebookConnectBonusDisplayAmount().ToString("#,##0");

			if (TextCoins != null)
			{
				TextCoins.text = TextCoins.text.Replace("{amount}", text);
			}

			if (TextFacebook != null)
			{
				TextFacebook.text = TextFacebook.text.Replace("{amount}", text);
				TextFacebook.text = TextFacebook.text.Replace("{amount}", text);
			}
		}

		void OnEnable()
		{
			Presenter.OnLoginCancelled += EnableButtons;
			PlayClip("Coins Sparkling", 0, true, AudioGroups.Sounds, 1);
		}

		void OnDisable()
		{
			Presenter.OnLoginCancelled -= EnableButtons;
			StopClip("Coins Sparkling", 1);
		}

		public void OnLoginAsGuestPressed()
		{
			PlayClip("Button Click", 0, false, AudioGroups.Sounds, 1);
			Presenter.LoginAsGuest();
			DisableButtons();
		}

		public void OnLoginToFacebookPressed()
		{
			// The click clip's length in seconds becomes the delay before the presenter's Facebook
			// login runs, so the sound can finish first; the buttons are disabled at once, not
			// after the delay.
			var time = PlayClip("Button Click", 0, false, AudioGroups.Sounds, 1).clip.length;
			this.SetTimeout(Presenter.LoginToFacebook, time);
			DisableButtons();
		}

		private void DisableButtons()
		{
			LoginAsGuestButton.interactable = false;
			LoginToFacebookButton.interactable = false;
		}

		private void EnableButtons()
		{
			LoginAsGuestButton.interactable = true;
			LoginToFacebookButton.interactable = true;
			LoginAsGuestButton.image.overrideSprite = null;
			LoginToFacebookButton.image.overrideSprite = null;
		}

		public void PlayCoinSound() {
			PlayClip("Coins Ascending Sequence Faster", 0, false, AudioGroups.Sounds, 1);
		}
	}
}
