/*
 * Holds the action queue until the CRM model reports that a reward animation of a given type has
 * finished. It subscribes to the model's completion event as soon as the locator is injected. A
 * completion that arrives before execution is remembered in a flag and finishes the action when it
 * executes. A completion that arrives during execution finishes it at once, and finishing also
 * unsubscribes.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{
    internal class WaitForCrmRewardAnimationCompletedAction : AbstractAction, ILocatorDependentAction
    {
        private readonly CrmRewardAnimationType _rewardAnimationType;
        private IModelLocator _locator;

        private bool _animationComplete;

        public WaitForCrmRewardAnimationCompletedAction(CrmRewardAnimationType rewardAnimationType)
        {
            _rewardAnimationType = rewardAnimationType;
        }

        /// <summary>
        /// Setting the locator is what subscribes to the completion event, so the event can be
        /// caught before execution begins.
        /// </summary>
        public IModelLocator Locator
        {
            private get { return _locator; }
            set
            {
                _locator = value;
                _locator.Get<ICashmanCrmModel>().OnCrmRewardAnimationComplete += OnRewardAnimationComplete;
            }
        }

        public override int Priority => ActionsPriorities.Default;

        public override void InternalExecute()
        {
            // Covers a completion that arrived before execution began; otherwise the action keeps
            // waiting for the event.
            if (_animationComplete)
            {
                Dispose();
            }
        }

        private void OnRewardAnimationComplete(CrmRewardAnimationType type)
        {
            // Completions of other animation types are ignored.
            if (_rewardAnimationType == type)
            {
                _animationComplete = true;

                if (IsExecuting)
                {
                    Dispose();
                }
            }
        }

        private void Dispose()
        {
            Complete();
            Locator.Get<ICashmanCrmModel>().OnCrmRewardAnimationComplete -= OnRewardAnimationComplete;
        }

        public override string ToString()
        {
            return string.Format(
                "[Wait For Crm Reward Animation Completed Action rewardType={0}]",
                _rewardAnimationType);
        }
    }
}
