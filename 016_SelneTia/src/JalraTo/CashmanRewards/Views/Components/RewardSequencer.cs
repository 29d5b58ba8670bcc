/*
 * Animates a multiplier fill bar and, if asked, drains it level by level. Init resets the bar to
 * empty. BeginPowerDrainSequence waits the begin delay and animates to the initial fill. When
 * draining, it then steps the level index down from the max level to -1: each step animates the
 * fill lower through RewardFillAnimator and raises the mark, particle and level events. Each step
 * is chained from the previous animation's completion through CoRoutineCallBack, which waits and
 * then calls the next method by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using CashmanRewardMultiplierLevel = SelneTia.JalraTo.Mvp.Models.Rewards.CashmanRewardMultiplierLevel;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Utility;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.Components
{
    public class RewardSequencer : MonoBehaviour
    {
        public event Action<int> DoAnimateMark;

        public event Action<bool> SetParticlesState;
        public event Action SequenceComplete;
        /// <summary>
        /// Receives each drain step's share of the whole drain, from 0 to 1, together with the
        /// delay between steps.
        /// </summary>
        public event Action<float, float> OnAnimationLevelUpdate; 

        private bool _willDoDrainAnimation;

        private float _beginSequenceDelay;
        private float _initialFillPercent;
        private float _timeBetweenDecresesteps;
        private float _fillValueDecreaseTime;
        private int _maxLevelIndex;
        private int _currentLevelIndex;
        private RewardFillAnimator _rewardFillAnimator;
        private float _animationStep;

        public void Init(RewardFillAnimator rewardFillAnimator, float beginSequenceDelay, float fillValueDecreaseTime, float timeBetweenDecresesteps)
        {
            _beginSequenceDelay = beginSequenceDelay;
            _timeBetweenDecresesteps = timeBetweenDecresesteps;
            _fillValueDecreaseTime = fillValueDecreaseTime;
            _rewardFillAnimator = rewardFillAnimator;
            _rewardFillAnimator.SetTo(0f);
            SafeSetParticleState(false);
        }

        /// <summary>
        /// Gives the bar's fill before draining. It is full at the last level; otherwise it is the
        /// level index plus progress towards the next level's Xp, mapped by CalculateXpFill and
        /// floored at MinimumFill. Example: with levels at 0, 100 and 300 Xp, index 1 and
        /// multiplier Xp 200, the level becomes 1 + 100/200 = 1.5, which is a fill of 0.25.
        /// </summary>
        public static float CalculateStartingFillPercent(IRewardMultiplierInfo multiplier, IList<CashmanRewardMultiplierLevel> multiplierLevels, int currentLevelIndex)
        {
            if(currentLevelIndex == multiplierLevels.Count-1)
            {
                return 1f;
            }

            // A multiplier that matches no level shows only the minimum fill.
            if (currentLevelIndex < 0)
            {
                return MinimumFill;
            }

            CashmanRewardMultiplierLevel currentMultiplierLevel = multiplierLevels[currentLevelIndex];
            // Reading index + 1 stays in range because the last index has already returned.
            CashmanRewardMultiplierLevel nextMultiplierLevel = multiplierLevels[currentLevelIndex + 1];

            float currentLevelXpForLevel = Convert.ToSingle(nextMultiplierLevel.Xp - currentMultiplierLevel.Xp);
            float currentXp = Convert.ToSingle(multiplier.Xp - currentMultiplierLevel.Xp);
            float currentLevelValue = CalculateXpFill(currentLevelIndex + currentXp / currentLevelXpForLevel);
            return Mathf.Max(currentLevelValue,MinimumFill);
        }

        private static float MinimumFill { get { return 0.03f; } }

        public void BeginPowerDrainSequence(int maxLevelIndex, float initialFillPercent, bool willDrain)
        {
            _willDoDrainAnimation = willDrain;
            _maxLevelIndex = maxLevelIndex;
            _currentLevelIndex = _maxLevelIndex;
            _initialFillPercent = initialFillPercent;

            // Share of the whole drain covered by one step. With max level 5 it is 1/6, so the
            // step at index 5 reports 1/6 and the step at index 0 reports 6/6.
            _animationStep = 1f / (_maxLevelIndex + 1);

            // The method name is passed as a string and run through Invoke, so renaming BeginFill
            // or ConsiderSequenceStep breaks the chain without a compile error.
            CoroutineScheduler.Instance.RunCoroutine(CoRoutineCallBack("BeginFill", _beginSequenceDelay), 
                CoroutineScheduler.CoroutineGroupType.DefaultGroup);
        }

        private void BeginFill()
        {
            _rewardFillAnimator.AnimateTo(_initialFillPercent, 1f, null, OnInitialFillComplete);
        }

        private void OnInitialFillComplete()
        {
            // Without draining, the sequence stops at the initial fill and SequenceComplete is
            // never raised.
            if (_willDoDrainAnimation)
            {
                CoroutineScheduler.Instance.RunCoroutine(CoRoutineCallBack("ConsiderSequenceStep", _timeBetweenDecresesteps), CoroutineScheduler.CoroutineGroupType.DefaultGroup);
            }
        }

        private void ConsiderSequenceStep()
        {
            // Index -1 is the last step; its completion raises SequenceComplete instead of
            // scheduling another step.
            if (_currentLevelIndex >= -1) 
            {
                SafeDoAnimateMark(_currentLevelIndex);
                float fillMaskValue = CalculateXpFill(_currentLevelIndex);

                if (_currentLevelIndex == -1)
                {
                    _rewardFillAnimator.AnimateTo(fillMaskValue, _fillValueDecreaseTime, CompleteSequenceBegun, CompleteFinalSequence);
                }
                else
                {
                    int animationStep = _maxLevelIndex + 1 - _currentLevelIndex;
                    float value = _animationStep * animationStep;
                    OnAnimationLevelUpdate(value, _timeBetweenDecresesteps);
                    _rewardFillAnimator.AnimateTo(fillMaskValue, _fillValueDecreaseTime, NextSequenceBegun, NextSequenceStep);    
                }                
            }
        }

        private void CompleteSequenceBegun()
        {
            SafeSetParticleState(false);
        }

        private void NextSequenceBegun()
        {
            SafeSetParticleState(false);
            // Switching off and then on lets subscribers restart the particle effect at the start
            // of each step.
            SafeSetParticleState(true);
        }

        private void NextSequenceStep()
        {
            // Decrementing only after the fill animation completes keeps the level steps in order.
            _currentLevelIndex--;
            CoroutineScheduler.Instance.RunCoroutine(CoRoutineCallBack("ConsiderSequenceStep", _timeBetweenDecresesteps),
                CoroutineScheduler.CoroutineGroupType.DefaultGroup);
        }

        private void CompleteFinalSequence()
        {
            SafeSetSequenceComplete();
        }

        public static float CalculateXpFill(float level)
        {
            // Maps levels 0 to 6 onto fills 0 to 1, so the bar covers six levels and one level is
            // about 0.167 of it.
            return MathUtil.Remap(level, 0f, 6f, 0f, 1f);
        }

        private IEnumerator CoRoutineCallBack(string method, float time)
        {
            yield return new WaitForSeconds(time);
            Invoke(method, 0f);
        }

        #region Dispose

        public void Dispose()
        {
            // Cancels pending Invoke calls on this component and drops the subscribers, so no
            // further events reach them.
            CancelInvoke();
            DoAnimateMark = null;
            SetParticlesState = null;
            SequenceComplete = null;
            _rewardFillAnimator = null;
        }

        private void SafeSetParticleState(bool state)
        {
            if (SetParticlesState != null)
            {
                SetParticlesState(state);
            }
        }

        private void SafeSetSequenceComplete()
        {
            // Unlike the particle event, this event and DoAnimateMark are required: a missing
            // subscriber throws.
            if (SequenceComplete == null)
            {
                throw new Exception(this+" has not been set for SequenceComplete.");
            }

            SequenceComplete();
        }

        private void SafeDoAnimateMark(int value)
        {
            if (DoAnimateMark == null)
            {
                throw new Exception(this+" has not been set for DoAnimateMark.");
            }
            
            DoAnimateMark(value);
        }

        #endregion
    }
}
