/*
 * Animates a reward multiplier bar by tweening an Image's fillAmount. CalculateStartingFillPercent
 * turns XP into a fractional level and maps it onto the bar. BeginPowerDrainSequence must run
 * first, because it sets the shared level indices, initial fill and step size that the later steps
 * read. After a delay, BeginFill tweens the bar up to the initial fill; if draining was requested,
 * the tween's completion schedules ConsiderSequenceStep through the coroutine scheduler.
 * NextSequenceStep lowers the level index and schedules the next such step. Listeners subscribe
 * through events whose accessors forward to private delegates, so the class can invoke or clear
 * those delegates directly.
 */
using DG.Tweening;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Fx;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Utility;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Components
{
    public partial class RewardSequencer : MonoBehaviour
    {
        /// <summary>
        /// Each event below keeps its subscribers in a private delegate field so that Dispose can
        /// null the field and BeginFill can invoke it directly.
        /// </summary>
        private Action<int> _doAnimateMark;
        public event Action<int> DoAnimateMark
        {
            add { _doAnimateMark += value; }
            remove { _doAnimateMark -= value; }
        }

        private Action _onFillStart;
        public event Action OnFillStart
        {
            add { _onFillStart += value; }
            remove { _onFillStart -= value; }
        }

        private Action _onSequenceComplete;
        public event Action SequenceComplete
        {
            add { _onSequenceComplete += value; }
            remove { _onSequenceComplete -= value; }
        }

        private Action<float, float> _onAnimationLevelUpdate;
        public event Action<float, float> OnAnimationLevelUpdate
        {
            add { _onAnimationLevelUpdate += value; }
            remove { _onAnimationLevelUpdate -= value; }
        }

        [SerializeField]
        private Image _fillMask;

        [SerializeField]
        private OneShotParticleEmitter _oneShotParticleEmitter;

        [SerializeField]
        private float _beginSequenceDelay = 1.5f;

        [SerializeField]
        private float _initialFillUpTweenTime = 1f;

        [SerializeField]
        private float _fillValueDecreaseTime = 0.5f;

        [SerializeField]
        private float _spawnParticlesDelay = 0.2f;

        [SerializeField]
        private float _timeBetweenDecreaseSteps = 1f;

        private bool _willDoDrainAnimation;
        private int _maxLevelIndex;
        private int _currentLevelIndex;
        private float _initialFillPercent;
        private float _animationStep;

        private Tween _fillTween;

        /// <summary>
        /// At the last level the bar is full. Otherwise the fractional level is the current index
        /// plus the XP progress towards the next level, and CalculateXpFill maps that onto the bar.
        /// Example: index 1 with level XP values 100 and 300 and a multiplier XP of 200 gives 1 +
        /// 100 / 200 = 1.5. Any index below Count - 1 has a next entry to read.
        /// </summary>
        public float CalculateStartingFillPercent(IRewardMultiplierInfo multiplier, IList<CashmanRewardMultiplierLevel> multiplierLevels, int currentLevelIndex)
        {
            if (currentLevelIndex == multiplierLevels.Count - 1)
            {
                return 1f;
            }

            // A multiplier that matches no level shows only the minimum fill.
            if (currentLevelIndex < 0)
            {
                return 0.03f;
            }

            CashmanRewardMultiplierLevel currentMultiplierLevel = multiplierLevels[currentLevelIndex];
            CashmanRewardMultiplierLevel nextMultiplierLevel = multiplierLevels[currentLevelIndex + 1];

            // Both differences are converted to float, so the ratio below keeps its fraction
            // instead of being truncated.
            float totalDifferenceXp = Convert.ToSingle(nextMultiplierLevel.Xp - currentMultiplierLevel.Xp);
            float currentDifferenceXp = Convert.ToSingle(multiplier.Xp - currentMultiplierLevel.Xp);

            float percentToNext = CalculateXpFill(currentLevelIndex + (currentDifferenceXp / totalDifferenceXp));

            return Mathf.Max(percentToNext, 0.03f); // minimus needs to be issued to account for the rounded corners at the start of the bar.
        }

        /// <summary>
        /// Stores the state shared by the later steps. Stepping starts one level below the maximum,
        /// and _animationStep is the reciprocal of the maximum index (a maximum of 4 gives 0.25).
        /// Resetting fillAmount to 0 makes the first tween rise from an empty bar. BeginFill runs
        /// after _beginSequenceDelay in the lobby coroutine group.
        /// </summary>
        public void BeginPowerDrainSequence(int maxLevelIndex, float initialFillPercent, bool willDrain)
        {
            _willDoDrainAnimation = willDrain;
            _maxLevelIndex = maxLevelIndex;
            _currentLevelIndex = _maxLevelIndex - 1;
            _initialFillPercent = initialFillPercent;
            _animationStep = 1f / _maxLevelIndex;
            _fillMask.fillAmount = 0f;

            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CoroutineScheduler.ExecuteAfterSeconds(_beginSequenceDelay, () =>
            {
                BeginFill();
            }), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        /// <summary>
        /// OnFillStart is raised only when there is at least one level above zero. The tween still
        /// runs when the maximum index is 0.
        /// </summary>
        private void BeginFill()
        {
            if (_maxLevelIndex > 0)
            {
                _onFillStart.Call();
            }

            TweenRewardFill(_initialFillPercent, _initialFillUpTweenTime, OnInitialFillComplete);
        }

        /// <summary>
        /// Without a drain request the sequence ends here, and no step is scheduled.
        /// </summary>
        private void OnInitialFillComplete()
        {
            if (_willDoDrainAnimation)
            {
                SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CoroutineScheduler.ExecuteAfterSeconds(_timeBetweenDecreaseSteps, () =>
                {
                    ConsiderSequenceStep();
                }), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
            }
        }

        /// <summary>
        /// The getter and setter closures read and write the mask's fillAmount live, so the tween
        /// continues from whatever value the bar has at that moment.
        /// </summary>
        private void TweenRewardFill(float value, float time, TweenCallback completeCallback)
        {
            _fillTween = DOTween.To(() => _fillMask.fillAmount, fillAmount => _fillMask.fillAmount = fillAmount, value, time).OnComplete(completeCallback);
        }

        /// <summary>
        /// The index drops before scheduling, so the next ConsiderSequenceStep sees the lower level
        /// after _timeBetweenDecreaseSteps.
        /// </summary>
        private void NextSequenceStep()
        {
            --_currentLevelIndex;
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CoroutineScheduler.ExecuteAfterSeconds(_timeBetweenDecreaseSteps, () =>
            {
                ConsiderSequenceStep();
            }), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        /// <summary>
        /// Remaps a level value from the range 0–6 onto the 0–1 fill range of the bar.
        /// </summary>
        public static float CalculateXpFill(float level)
        {
            return Framework.Utility.MathUtil.Remap(level, 0f, 6f, 0f, 1f);
        }

        /// <summary>
        /// Clears only the mark and completion subscribers. Subscribers to OnFillStart and
        /// OnAnimationLevelUpdate stay attached.
        /// </summary>
        public void Dispose()
        {
            _doAnimateMark = null;
            _onSequenceComplete = null;
        }
    }
}
