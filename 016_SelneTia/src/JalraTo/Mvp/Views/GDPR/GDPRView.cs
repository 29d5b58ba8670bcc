/*
 * Shows a consent popup once the presenter supplies a non-empty consent message, with the two
 * legal phrases passed to SetRichTextTag with bold tags. The popup starts at zero scale with its
 * button disabled, scales in through Animator triggers and turns on the parent blur overlay. The
 * button turns on only when OnPopupScaleInComplete is called. Clicking hides the popup and its
 * blur. OnPopupScaleOutComplete then asks the presenter, after a short timeout, to act on the
 * user's request for the GDPR URL.
 */
using SelneTia.JalraTo.Mvp.Presenters.GDPR;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Mvp.Views.Overlay;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.Framework.Utility.Timer;

namespace SelneTia.JalraTo.Mvp.Views.GDPR
{
	[RequireComponent(typeof(GDPRPresenter), typeof(Animator))]
	public class GDPRView : ViewBehaviour<GDPRPresenter>
	{
		/// <summary>
		/// Member names are used as Animator trigger names through ToString, so renaming one breaks
		/// the match with the controller's parameters.
		/// </summary>
		private enum AnimationTrigger
		{
			ScaleIn = 0,
			ScaleOut = 1,
			ForceIn = 2,
			ForceOut = 3
		}

		private CanvasGroup _canvasGroup;
		private Animator _animator;

		[SerializeField] private Button _continueButton;
		[SerializeField] private TextMeshProUGUI _text;

		/// <summary>
		/// Phrases looked up in the consent message to be bolded; they must match the message text
		/// exactly to be marked.
		/// </summary>
		private const string _termsAndConditions = "Terms and Conditions";
		private const string _privacyPolicies = "Privacy Policies";

		private Animator Animator
		{
			get { return _animator ?? (_animator = GetComponent<Animator>()); }
		}

		private AutoBlurOverlay _autoBlurOverlay;
		private AutoBlurOverlay AutoBlurOverlay
		{
			get { return _autoBlurOverlay ?? (_autoBlurOverlay = GetComponentInParent<AutoBlurOverlay>());}
		}

		private void Awake()
		{
			// Zero scale keeps the popup invisible until the ScaleIn animation grows it.
			transform.localScale = Vector3.zero;
			_continueButton.interactable = false;
			_continueButton.onClick.AddListener(OnShowMeButtonClicked);
			Presenter.OnConsentMessageUpdated += OnMessageBodyUpdated;
			// Covers a message that arrived before this subscription, which the event alone would
			// miss.
			if (!string.IsNullOrEmpty(Presenter.ConsentMessage))
			{
				OnMessageBodyUpdated(Presenter.ConsentMessage);
			}
		}

		private void OnMessageBodyUpdated(string messageBody)
		{
			// Empty or null bodies are ignored, so the popup never opens with no text.
			if (!string.IsNullOrEmpty(messageBody))
			{
				_text.text =
					messageBody.SetRichTextTag(_termsAndConditions, "<b>", "</b>")
					.SetRichTextTag(_privacyPolicies, "<b>", "</b>");
				ShowPopup(true);
			}
		}

		private void OnShowMeButtonClicked()
		{
			HidePopup(true);
			PlayClip("audio/Button Click");
		}

		private void ShowPopup(bool animate)
		{
			// On the animated path the button stays disabled until OnPopupScaleInComplete; the
			// forced path has no animation to wait for, so it enables the button at once.
			if(animate)
			{
				SetBlurLayerActive(true, false);
				TriggerPopupAnimation(AnimationTrigger.ScaleIn);
			}
			else
			{
				SetBlurLayerActive(true, true);
				TriggerPopupAnimation(AnimationTrigger.ForceIn);
				_continueButton.interactable = true;
			}
		}

		private void HidePopup(bool animate)
		{
			// Disabled before hiding so the button can't be clicked again while the popup scales
			// out.
			_continueButton.interactable = false;
			if(animate)
			{
				SetBlurLayerActive(false, false);
				TriggerPopupAnimation(AnimationTrigger.ScaleOut);
			}
			else
			{
				SetBlurLayerActive(false, true);
				TriggerPopupAnimation(AnimationTrigger.ForceOut);
			}
		}

		private void TriggerPopupAnimation(AnimationTrigger trigger)
		{
			Animator.SetTrigger(trigger.ToString());
		}

		private void SetBlurLayerActive(bool active, bool immediate)
		{
			// The overlay is found lazily in the parents and may be absent; then only the popup
			// animates. The immediate flag is passed as OverridesFadeTime, so non-animated calls
			// skip the fade.
			if(AutoBlurOverlay != null)
			{
				AutoBlurOverlay.OverridesFadeTime = immediate;
				AutoBlurOverlay.enabled = active;
			}
		}

		public void OnPopupScaleInComplete()
		{
			_continueButton.interactable = true;
		}

		public void OnPopupScaleOutComplete()
		{
			// The presenter's URL request runs only after the scale-out ends, delayed by 0.1
			// through SetTimeout.
			this.SetTimeout(Presenter.UserRequestedGDPRUrl, 0.1f);
		}
	}	
}
