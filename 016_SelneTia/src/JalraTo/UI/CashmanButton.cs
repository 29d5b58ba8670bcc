/*
 * Button that plays a click sound and, while pressed, shifts its child RectTransforms by an offset
 * so it looks pushed down. Both features are optional and controlled by the serialized offset and
 * sound settings. The offset helper receives the children when the button wakes, and the sound
 * helper is set up only after SetAudioModel receives a model. A press flag ties the pointer
 * callbacks together: positions are saved once per press, offset while the pointer is over the
 * button, and restored when it leaves or is released.
 */
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
	public class CashmanButton : Button
	{
		[SerializeField] private CashmanButtonOffset _buttonOffset = new CashmanButtonOffset();
		[SerializeField] private CashmanButtonSound _buttonSound = new CashmanButtonSound();
		
		private bool _isPressed;
		
		protected override void Awake()
		{		
			base.Awake();
			if (_buttonOffset.EnableTextOffSet)
			{
				_buttonOffset.Initialize(GetComponentsInChildren<RectTransform>());
			}
		}
		
		public void SetAudioModel(CashmanAudioModel cashmanAudioModel)
		{
			if (cashmanAudioModel != null)
			{
				_buttonSound.Initialize(cashmanAudioModel);
			}
			else
			{
				// Without a model the sound helper is left uninitialised and only a warning is
				// logged.
				Log.Warn(this, "button {0} as a null reference from cashmanAudioModel", gameObject.name);
			}
		}

		private void OnPointerDown()
		{
			if(!this.IsInteractable())
				return;
			
			// Positions are saved only at the start of a press, so a repeated down event cannot
			// record the already shifted positions as the originals.
			if (!_isPressed)
			{
				_buttonOffset.SaveObjectPositions();
				_isPressed = true;
			}
			_buttonOffset.OffsetObjectPositions();
		}

		private void OnPointerUp()
		{
			if(_isPressed)
			{
				_buttonOffset.RevertObjectPositions();
				_isPressed = false;
			}
		}

		private void OnPointerEnter()
		{
			if(_isPressed)
			{
				_buttonOffset.OffsetObjectPositions();
			}
		}

		private void OnPointerExit()		
		{
			// Leaving restores the positions but keeps the pressed flag, so re-entering before
			// release shifts them again.
			if(_isPressed)
			{
				_buttonOffset.RevertObjectPositions();
			}
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			if (_buttonOffset.EnableTextOffSet)
			{
				OnPointerDown();
			}
		}
		
		public override void OnPointerUp(PointerEventData eventData)
		{
			base.OnPointerUp(eventData);
			if (_buttonOffset.EnableTextOffSet)
			{
				OnPointerUp();
			}
		}
		
		public override void OnPointerEnter(PointerEventData eventData)
		{
			base.OnPointerEnter(eventData);
			if (_buttonOffset.EnableTextOffSet)
			{
				OnPointerEnter();
			}
		}
		
		public override void OnPointerExit(PointerEventData eventData)
		{
			base.OnPointerExit(eventData);
			if (_buttonOffset.EnableTextOffSet)
			{
				OnPointerExit();
			}
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			// The sound plays before base handling, so it comes before the button's click
			// listeners, and only for left clicks on an active, interactable button.
			if (IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left && _buttonSound.EnableSoundClick)
			{
				_buttonSound.PlaySound();
			}
			
			base.OnPointerClick(eventData);
		}
	}
}
