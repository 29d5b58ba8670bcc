/*
 * Mediator for the Cashman Craze linked slot group. It switches between a shared and a single
 * jackpot container under its GameObject and exposes the shared top bar value and label texts.
 * Child objects are found by hashed names through CachedComponent fields, and each slot's Tier0
 * object through that slot's reference from GetReference.
 */
using UnityEngine;
using TMPro;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Core.Components.UI;
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Mvp.Views.Jackpots;

namespace SelneTia.JalraTo.Carousel
{
	public class CashmanCrazeLinkSlotMediator : SnappedLinkSlotMediator
	{
		private const string TopBarValueName = "SharedValue";
		private const string TopBarLabelName = "SharedLabel";
		private const string SharedJackpotContainerName = "SharedJackpotContainer";
		private const string SingleJackpotContainerName = "SingleJackpotContainer";
		private const string Tier0Name = "Tier0";

		/// <summary>
		/// Animator.StringToHash turns each name into the int key passed to the lookups below.
		/// </summary>
		readonly int _topBarTabValueNameID = Animator.StringToHash(TopBarValueName);
		readonly int _topBarTabLabelNameID = Animator.StringToHash(TopBarLabelName);
		readonly int _sharedJackpotContainerNameID = Animator.StringToHash(SharedJackpotContainerName);
		readonly int _singleJackpotContainerNameID = Animator.StringToHash(SingleJackpotContainerName);
		readonly int _tier0NameID = Animator.StringToHash(Tier0Name);

		CachedComponent<TextMeshProUGUI> _topBarValue = new CachedComponent<TextMeshProUGUI>();
		CachedComponent<TextMeshProUGUI> _topBarLabel = new CachedComponent<TextMeshProUGUI>();
		CachedComponent<RectTransform> _sharedJackpotContainer = new CachedComponent<RectTransform>();
		CachedComponent<RectTransform> _singleJackpotContainer = new CachedComponent<RectTransform>();

		public CashmanCrazeLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings)
		{
			Type = MediatorType.CashmanCraze;
		}

		/// <summary>
		/// Accepts null and calls SetActive only when the state actually changes.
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
			SeActive(sharedContainer, false);
			SeActive(singleContainer, false);
			// Both containers are hidden first, so an enum value with no case leaves neither one
			// shown. Choosing Shared doesn't switch Tier0 back off after an earlier Single.
			switch(dispayType)
			{
				case LinkedJackpotDispayType.Shared:
					SeActive(sharedContainer, true);
					break;
				case LinkedJackpotDispayType.Single:
					SeActive(singleContainer, true);
					ActivateTiers(true);
					break;
			}
		}

		void ActivateTiers(bool value)
		{
			// Walks every slot index, skipping slots that have no reference or no Tier0 child.
			for (var i = 0; i < _slots.Count; i++)
			{
				var reference = GetReference(i);
				if (reference != null)
				{
					var tier0 = reference.Get<Transform>(_tier0NameID);
					if (tier0 != null)
					{
						tier0.gameObject.SetActive(value);
					}
				}
			}
		}

		public TextMeshProUGUI GetTopBarValue()
		{
			return _topBarValue.GetValue(GameObject, _topBarTabValueNameID);
		}

		public TextMeshProUGUI GetTopBarLabel()
		{
			return _topBarLabel.GetValue(GameObject, _topBarTabLabelNameID);
		}
	}
}
