/*
 * Serializable entry linking a reward animation type to its prefab; the reward animation library
 * filters these entries by type.
 */
using SelneTia.JalraTo.Mvp.Models.Crms;
using UnityEngine;

#pragma warning disable 0649

namespace SelneTia.JalraTo.Data.Crms
{
	[System.Serializable]
	public class CrmRewardAnimationViewData
	{
		[SerializeField] private CrmRewardAnimationType _animationType;
		[SerializeField] private GameObject _viewPrefab;

		public CrmRewardAnimationType AnimationType => _animationType;
		public GameObject ViewPrefab => _viewPrefab;
	}
}
