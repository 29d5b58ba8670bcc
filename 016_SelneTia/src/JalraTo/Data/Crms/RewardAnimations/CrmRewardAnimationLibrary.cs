/*
 * Decides which reward animations a CRM message calls for and returns the matching view entries.
 * Each static selector tests a Crm and is paired with the animation type it stands for.
 * GetRewardTypesFromCrm keeps the types whose selector passes, and GetRewardAnimationDataForCrm
 * narrows the serialized entries to those types.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using UnityEngine;

using SelneTia.JalraTo.Core;

namespace SelneTia.JalraTo.Data.Crms.RewardAnimations
{
	[CreateAssetMenu(fileName = "CrmRewardAnimationLibrary",
		menuName = "JalraTo/Crm/CrmRewardAnimationLibrary", order = 1)]
	public class CrmRewardAnimationLibrary : ScriptableObject
	{
		private delegate bool RewardSelectorDelegate(Crm crm);

		#region Reward Selectors

		private static readonly IEnumerable<CrmRewardAnimationType> RewardTypes = CSharpExtensions.GetEnumValues<CrmRewardAnimationType>();

		/// <summary>
		/// Passes when at least one of the message's target actions is a coins target action.
		/// </summary>
		private static readonly RewardSelectorDelegate CoinsRewardSelector =
			crm => crm.TargetActions.Any(action => action.TargetAction.Is<ILiveOpsCoinsTargetAction>());

		private static readonly List<Tuple<CrmRewardAnimationType, RewardSelectorDelegate>> RewardSelectors =
			new List<Tuple<CrmRewardAnimationType, RewardSelectorDelegate>>
			{
				Tuple.Create(CrmRewardAnimationType.Coins, CoinsRewardSelector)
			};

		#endregion

		#region Data

		[SerializeField] private List<CrmRewardAnimationViewData> _rewardViewData = new List<CrmRewardAnimationViewData>();

		#endregion

		public static IList<CrmRewardAnimationType> GetRewardTypesFromCrm(Crm crm)
		{
			if (!RewardTypes.Any())
			{
				throw new System.ArgumentException("RewardTypes must have values!");
			}

			// The result follows RewardSelectors order; a Crm with no coins action gives an empty
			// list.
			return RewardSelectors.Where(selectorTuple => selectorTuple.Second(crm)).Select(selectorTuple => selectorTuple.First).ToList();
		}

		public IEnumerable<CrmRewardAnimationViewData> GetRewardAnimationDataForCrm(Crm crm)
		{
			var rewards = GetRewardTypesFromCrm(crm);
			// The entry class does not override equality, so Distinct drops only repeats of the
			// same entry; two separate entries with one type are both returned.
			return _rewardViewData.Where(data => rewards.Contains(data.AnimationType)).Distinct();
		}
	}
}
