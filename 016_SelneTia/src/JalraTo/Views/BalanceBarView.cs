/*
 * Shows the player's balance and a shop button, both driven by the presenter. OnEnable subscribes
 * to the presenter's DisplayBalance and to UIEnabled, then applies their current values, and
 * OnDisable undoes each subscription. A rise in balance counts up over TweenTime seconds with a
 * coin animation and a counting sound. Any other change jumps the text straight to the new value.
 * For example, 1000 to 1500 counts up over 2 seconds, while 1500 to 900 shows 900 at once.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace SelneTia.JalraTo.Views
{
	public class BalanceBarView : Mvp.Views.ViewBehaviour<BalanceBarPresenter>
	{
		public const float TweenTime = 2;

		public Button ShopButton;
		public Text BalanceText;
		public Animator CoinAnimation;

		private Tweener _tween;
		private long _currentBalance;
		private long _tweenTargetBalance;

		/// <summary>
		/// Pushes the current values through the handlers right after subscribing, so the text and
		/// button are correct without waiting for the next change.
		/// </summary>
		public new void OnEnable()
		{
			ShopButton.onClick.AddListener(OnShopButtonClicked);

			UIEnabled.OnChange += OnUiEnabledChanged;
			Presenter.DisplayBalance.OnChange += OnDisplayBalanceChanged;

			OnDisplayBalanceInitialized(Presenter.DisplayBalance.Value);
			OnUiEnabledChanged(UIEnabled.Value);
		}

		/// <summary>
		/// Finishes any running count before unsubscribing, so the text never freezes on an
		/// in-between number and the counting sound doesn't keep playing.
		/// </summary>
		public new void OnDisable()
		{
			ShopButton.onClick.RemoveListener(OnShopButtonClicked);
			UIEnabled.OnChange -= OnUiEnabledChanged;
			Presenter.DisplayBalance.OnChange -= OnDisplayBalanceChanged;

			KillTweenAndStopSound();
		}

		private void OnDisplayBalanceInitialized(long balance)
		{
			JumpBalanceTo(balance);
		}

		private void OnUiEnabledChanged(bool value)
		{
			ShopButton.interactable = value;
		}

		private void OnShopButtonClicked()
		{
			// The button stays non-interactable until UIEnabled changes or the view is enabled
			// again.
			ShopButton.interactable = false;
			PlayClip("Shop Open Click", 0, false, AudioGroups.Sounds);

			Presenter.OpenShop();
		}

		private void OnDisplayBalanceChanged(long balance)
		{
			// Settles any count still running before choosing, so _currentBalance holds a settled
			// value when it is compared with the new balance.
			KillTweenAndStopSound();

			if (balance > _currentBalance)
			{
				TweenBalanceTo(balance);
			}
			else
			{
				JumpBalanceTo(balance);
			}
		}

		private void JumpBalanceTo(long balance)
		{
			_currentBalance = balance;
			BalanceText.text = _currentBalance.ToString("n0");
		}

		private void KillTweenAndStopSound()
		{
			if (_tween != null)
			{
				// Completing the tween before killing it moves _currentBalance to the old target,
				// which is then written to the text.
				_tween.Kill(true);
				JumpBalanceTo(_currentBalance);
				StopClip("Counting Money", 0.1f);
			}
		}

		private void TweenBalanceTo(long balance)
		{
			Presenter.StartAnimating();
			CoinAnimation.SetTrigger("PlayAnimation");
			PlayClip("Counting Money", 0.1f, false, AudioGroups.Sounds);

			_tweenTargetBalance = balance;
			// DOTween writes each step into _currentBalance, and UpdateBalance copies it to the
			// text every frame.
			_tween = DOTween.To(() =>
				_currentBalance, x => _currentBalance = x, balance, TweenTime).OnUpdate(UpdateBalance).OnComplete(Oncomplete);
		}

		/// <summary>
		/// Forces the exact target at the end, so the text shows it even if the last tween step did
		/// not land on it.
		/// </summary>
		private void Oncomplete()
		{
			_currentBalance = _tweenTargetBalance;
			JumpBalanceTo(_currentBalance);
			BalanceText.text = _currentBalance.ToString("n0");

			StopClip("Counting Money", 0.1f);
			Presenter.StopAnimating();
		}

		private void UpdateBalance()
		{
			// The balance only ever rises during a tween, so this stays true for the whole count.
			if (_currentBalance <= _tweenTargetBalance)
			{
				BalanceText.text = _currentBalance.ToString("n0");
			}
		}
	}
}
