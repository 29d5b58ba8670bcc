/*
 * Marker that shows one trade price with its sprite and plays a qualify effect on demand.
 * PlayQualifyFx rewires the qualify animation's start event so that blinking turns on and the
 * flash effect optionally fires. When looping is requested, completion switches into a slow
 * endless loop with new timings and replays once without the flash.
 */
using SelneTia.JalraTo.Fx;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Boxes
{
	[RequireComponent (typeof(RectTransform))]
	public class TradeBoxMarkerView : BasicViewBehaviour
	{
		public long TradePrice
		{
			get
			{
				return _tradePrice;
			}
		}

		[SerializeField]
		private UnityEngine.UI.Image _image;

		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField]
		private FXTranslation _qualifyFX;

		[SerializeField]
		private FXTranslation _flashFX;

		[SerializeField]
		private UIAnimateMaterialBlink _blinkControl;

		[SerializeField]
		private float _slowLoopAnimationLengthSeconds = 2;

		[SerializeField]
		private float _slowLoopBlinkInterval = 4;

		private long _tradePrice;

		public void Initialize(Sprite tradeSprite, long tradePrice)
		{
			_image.sprite = tradeSprite;
			_tradePrice = tradePrice;
			_text.text = tradePrice.ToString();
		}

		public void PlayQualifyFx(bool playFlash, bool loopOnComplete = false)
		{
			// Listeners are cleared first so that repeated calls don't stack duplicate flash or
			// blink handlers.
			_qualifyFX.OnStartAnim.RemoveAllListeners();
			if (playFlash)
			{
				_qualifyFX.OnStartAnim.AddListener(_flashFX.PlayTranslationAnimation);
			}
			_qualifyFX.OnStartAnim.AddListener(EnableBlinkFX);

			if (loopOnComplete)
			{
				_qualifyFX.PlayTranslationAnimation(StartSlowLoop);
			}
			else
			{
				_qualifyFX.PlayTranslationAnimation();
			}
		}

		private void EnableBlinkFX()
		{
			_blinkControl.IsPlaying = true;
		}

		private void StartSlowLoop()
		{
			// The slow-loop settings overwrite the serialized timings from here on; passing
			// loopOnComplete false keeps the replay below from re-entering this method.
			_qualifyFX.Loops = true;
			_qualifyFX.AnimationLengthInSeconds = _slowLoopAnimationLengthSeconds;

			_blinkControl.BlinkAmount = 0;
			_blinkControl.BlinkInterval = _slowLoopBlinkInterval;
			_blinkControl.IsPlaying = true;

			PlayQualifyFx(playFlash: false, loopOnComplete: false);
		}
	}
}
