/*
 * Mediator for the Fast Cash linked slot group, built on the jackpot swapper base. It switches
 * between shared and single jackpot containers, exposes the Grand and Super top bar texts, and
 * forwards jackpot swap triggers to animators. The triggers reach the
 * AnimationInterpolatorComponent of the first and last slots, plus a topper animator on the
 * mediator's own GameObject. The topper is found only inside SetDisplayType, so swaps made before
 * that call drive the slot animators alone.
 */
using UnityEngine;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Views;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Core.Components.UI;
using SelneTia.JalraTo.Carousel.Audio;
using TMPro;

using SelneTia.JalraTo.Mvp.Views.Jackpots;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManFastCashLinkSlotMediator : CashManJackpotSwapperLinkSlotMediator
	{
		private const string TopBarGrandValueName = "GrandValue";
		private const string TopBarSuperValueName = "SuperValue";
		private const string SharedJackpotContainerName = "SharedJackpotContainer";
		private const string SingleJackpotContainerName = "SingleJackpotContainer";

		AnimationInterpolatorComponent topperAnimator;

		int _currentTriggerIndex = 0;
		readonly int _topBarGrandValueNameID = Animator.StringToHash(TopBarGrandValueName);
		readonly int _topBarSuperValueNameID = Animator.StringToHash(TopBarSuperValueName);
		readonly int _sharedJackpotContainerNameID = Animator.StringToHash(SharedJackpotContainerName);
		readonly int _singleJackpotContainerNameID = Animator.StringToHash(SingleJackpotContainerName);

		CachedComponent<TextMeshProUGUI> _topBarGrandValue = new CachedComponent<TextMeshProUGUI>();
		CachedComponent<TextMeshProUGUI> _topBarSuperValue = new CachedComponent<TextMeshProUGUI>();
		CachedComponent<RectTransform> _sharedJackpotContainer = new CachedComponent<RectTransform>();
		CachedComponent<RectTransform> _singleJackpotContainer = new CachedComponent<RectTransform>();
		CachedComponent<AnimationInterpolatorComponent> _topperAnimator = new CachedComponent<AnimationInterpolatorComponent>();

		string[] _jackpotTriggers = new string[2] { "Super to Grand", "Grand to Super" };

		ComponentsReference[] _jackpotAnimatorReferences;
		protected override string[] JackpotTriggers { get { return _jackpotTriggers; } }
		protected override ComponentsReference[] JackpotAnimatorReferences
		{
			get
			{
				if (_jackpotAnimatorReferences == null)
				{
					// Built once, from slot 0 and the last slot. With a single slot both entries
					// are the same reference, so that animator receives each trigger twice. Later
					// changes to _slots are not picked up.
					_jackpotAnimatorReferences = new ComponentsReference[] { GetReference(0), GetReference(_slots.Count - 1) };
				}

				return _jackpotAnimatorReferences;
			}
		}
		public CashManFastCashLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings)
		{
			Type = MediatorType.FastCash;
		}

		/// <summary>
		/// Toggles only when the state differs, and ignores null.
		/// </summary>
		void SeActive(Transform transform, bool enable)
		{
			if (transform != null && transform.gameObject.activeSelf != enable)
			{
				transform.gameObject.SetActive(enable);
			}
		}

		public void SetDisplayType(LinkedJackpotDispayType dispayType)
		{
			var sharedContainer = _sharedJackpotContainer.GetValue(GameObject, _sharedJackpotContainerNameID);
			var singleContainer = _singleJackpotContainer.GetValue(GameObject, _singleJackpotContainerNameID);
			// Caches the topper found on the mediator's own GameObject under the shared animator
			// key, for use by ActivateJackpotSwapTrigger.
			topperAnimator = _topperAnimator.GetValue(GameObject, _animatorID);
			SeActive(sharedContainer, false);
			SeActive(singleContainer, false);
			// Same hide-both-then-show-one switch as the other mediators; an unmatched value
			// leaves both hidden.
			switch(dispayType)
			{
				case LinkedJackpotDispayType.Shared:
					SeActive(sharedContainer, true);
					break;
				case LinkedJackpotDispayType.Single:
					SeActive(singleContainer, true);
					break;
			}
		}

		/// <summary>
		/// index goes unchanged to each slot animator and then to the topper. A missing slot
		/// animator logs a warning, and the loop continues.
		/// </summary>
		protected override void ActivateJackpotSwapTrigger(int index)
		{
			foreach (var reference in JackpotAnimatorReferences)
			{
				if (reference != null)
				{
					var component = reference.Get<AnimationInterpolatorComponent>(_animatorID);
					if (component != null)
					{
						component.SetTrigger(index);
					}
					else
					{
						UnityEngine.Debug.LogWarning("ActivateJackpotSwapTrigger Animator is null " + GameObject.name);
					}
				}
			}
			if (topperAnimator != null)
			{
				topperAnimator.SetTrigger(index);
			}
		}

		public TextMeshProUGUI GetTopBarGrandValue()
		{
			return _topBarGrandValue.GetValue(GameObject, _topBarGrandValueNameID);
		}
		public TextMeshProUGUI GetTopBarSuperValue()
		{
			return _topBarSuperValue.GetValue(GameObject, _topBarSuperValueNameID);
		}

	}
}
