/*
 * Exposes the reward model's mesh Animator and relays OnRewardSelected to subscribers of
 * RewardSelected.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components
{
    public class RewardModelView : MonoBehaviour
    {
        [SerializeField]
        private Animator _meshAnimator;

        public Animator MeshAnimator
        {
            get { return _meshAnimator; }
        }

        public event Action RewardSelected;

        public void OnRewardSelected()
        {
            // Call is a project extension method on the delegate.
            RewardSelected.Call();
        }
    }
}
