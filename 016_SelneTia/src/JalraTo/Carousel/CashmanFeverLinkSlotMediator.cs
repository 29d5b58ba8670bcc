/*
 * Mediator for the Cashman Fever linked slot group, built on the jackpot swapper base. It switches
 * between shared and single jackpot containers, exposes the shared top bar value and label, and
 * sends jackpot swap triggers to the animator of every slot. It also extends the base vertex
 * modifier list with background edge modifiers from two slot references.
 */
using Libraries.UIExtensions;
using UnityEngine;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Core.Components.UI;
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Views;
using TMPro;

using SelneTia.JalraTo.Mvp.Views.Jackpots;

namespace SelneTia.JalraTo.Carousel
{
    public class CashmanFeverLinkSlotMediator : CashManJackpotSwapperLinkSlotMediator
	{
		private const string TopBarValueName = "SharedValue";
		private const string TopBarLabelName = "SharedLabel";
		private const string SharedJackpotContainerName = "SharedJackpotContainer";
		private const string SingleJackpotContainerName = "SingleJackpotContainer";

		int _currentTriggerIndex = 0;
		/// <summary>
		/// Hashed name keys for each slot's background vertex modifiers, used in
		/// FillUIVertexModifiers.
		/// </summary>
		readonly int _vertexModifierBackgroundLeftID = Animator.StringToHash("VertexModifierBackgroundLeft");
		readonly int _vertexModifierBackgroundRightID = Animator.StringToHash("VertexModifierBackgroundRight");
		readonly int _topBarTabValueNameID = Animator.StringToHash(TopBarValueName);
		readonly int _topBarTabLabelNameID = Animator.StringToHash(TopBarLabelName);
		readonly int _sharedJackpotContainerNameID = Animator.StringToHash(SharedJackpotContainerName);
		readonly int _singleJackpotContainerNameID = Animator.StringToHash(SingleJackpotContainerName);

		CachedComponent<TextMeshProUGUI> _topBarValue = new CachedComponent<TextMeshProUGUI>();
		CachedComponent<TextMeshProUGUI> _topBarLabel = new CachedComponent<TextMeshProUGUI>();
		CachedComponent<RectTransform> _sharedJackpotContainer = new CachedComponent<RectTransform>();
		CachedComponent<RectTransform> _singleJackpotContainer = new CachedComponent<RectTransform>();

		/// <summary>
		/// Trigger names handed to the base class through JackpotTriggers.
		/// </summary>
		string[] _jackpotTriggers = new string[2] { "Maxi to Major", "Major to Maxi" };

		ComponentsReference[] _jackpotAnimatorReferences;
		protected override string[] JackpotTriggers { get { return _jackpotTriggers; } }
		protected override ComponentsReference[] JackpotAnimatorReferences
		{
			get
			{
				// Filled once, on first read, with one reference per slot; slots added later are
				// not included.
				if (_jackpotAnimatorReferences == null)
				{
					_jackpotAnimatorReferences = new ComponentsReference[_slots.Count];
					for (var i = 0; i < _slots.Count; i++)
					{
						_jackpotAnimatorReferences[i] = GetReference(i);
					}
				}

				return _jackpotAnimatorReferences;
			}
		}

		public CashmanFeverLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings)
		{
			Type = MediatorType.CashmanFever;
		}

		/// <summary>
		/// Null-safe toggle that skips SetActive when the state already matches.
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
			// Both containers start hidden, and only Shared or Single turns one back on.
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
		/// Appends after the base entries: first referenceA's right background modifier, then
		/// referenceB's left one. Both are added even if Get returns null, so consumers of list see
		/// exactly these two entries in that order.
		/// </summary>
		public override void FillUIVertexModifiers(List<UIVertexModifier> list, ComponentsReference referenceA, ComponentsReference referenceB)
		{
			base.FillUIVertexModifiers(list, referenceA, referenceB);
			var modifierRight = referenceA.Get<UIVertexModifier>(_vertexModifierBackgroundRightID);
			var modifierLeft = referenceB.Get<UIVertexModifier>(_vertexModifierBackgroundLeftID);

			list.Add(modifierRight);
			list.Add(modifierLeft);
		}

		/// <summary>
		/// Unlike Fast Cash, no topper animator is driven. Each slot with a reference gets index,
		/// and a slot without the animator logs a warning.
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
