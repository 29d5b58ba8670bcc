/*
 * Builds and plays a multiplier bar. On Awake it creates a label scale and a shine that follows
 * the fill image. On the first multiplier info it receives, it generates the scale marks, works
 * out the starting fill and starts a drain sequence on a newly added sequencer component. The
 * sequencer drives the fill image through a RewardFillAnimator and tells the scale which marks to
 * light up. When it signals completion, the sequencer is torn down and the parent wheel
 * animation's power-up state is switched off. Subclasses decide only whether the drain is
 * animated.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views
{
    using System;
    using Cashman.CashmanRewards.Models;
    using Components;
    using SelneTia.CyleBex.DataContracts;
    using Framework.Audio;
    using Framework.Mvp;
    using Framework.Utilities.HierarchyTraversal;
    using Presenters;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(RewardsMultiplierPresenter))]
    public abstract class BaseRewardMultiplierView : Mvp.Views.ViewBehaviour<RewardsMultiplierPresenter>
    {
        /// <summary>
        /// Gap between decrease steps, passed to the sequencer with the public timings; unlike
        /// those, it cannot be changed per instance in the inspector.
        /// </summary>
        private const float TIME_BETWEEN_DECREASE_STEPS = 1.0f;

        public float BeginSequenceDelay = 1.5f;
        public float FillValueDecreaseTime = 0.5f;
        public Image FillMask;
        public GameObject MultiplierValuePrefab;
        public Transform LevelsContainer;
        public RectTransform LoadbarBackground;
        public RectTransform FillTopShine;
        /// <summary>
        /// Easing for each fill tween; the default linear 0 to 1 curve gives constant speed.
        /// </summary>
        public AnimationCurve FillValueDecreaseCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

        /// <summary>
        /// Fill level the bar starts from, computed from the multiplier info before the sequencer
        /// starts draining.
        /// </summary>
        protected float InitialFillPercent;

        protected RewardSequencer RewardSequencer;
        protected RewardMultiplierScaleText RewardScale;

        /// <summary>
        /// Passed straight to BeginPowerDrainSequence as its last argument.
        /// </summary>
        protected abstract bool WillAnimateDrain();

        protected virtual void Awake()
        {
            // The scale must exist before the listener is added, because the multiplier handler
            // calls GenerateScale on it.
            InitRewardScale();
            Presenter.RewardMultiplierInfo.AddListenerAndCallIt(OnRewardMultiplierUpdated);
            EstablishFillPoitioner();
        }

        /// <summary>
        /// Adds a TopShinePositioner to the shine and binds it to the fill mask, so the shine
        /// tracks the fill height every frame.
        /// </summary>
        private void EstablishFillPoitioner()
        {
            TopShinePositioner topShinePositioner = FillTopShine.gameObject.AddComponent<TopShinePositioner>();
            topShinePositioner.Init(FillMask);
        }

        private void OnDestroy()
        {
            // Drops only this view's listener on the shared info.
            Presenter.RewardMultiplierInfo.OnChange -= OnRewardMultiplierUpdated;
        }

        private void InitRewardScale()
        {
            RewardScale = gameObject.AddComponent<RewardMultiplierScaleText>();
            RewardScale.Init(MultiplierValuePrefab, LevelsContainer);
        }

        protected virtual void OnRewardMultiplierUpdated(IRewardMultiplierInfo multiplier)
        {
            // Unsubscribes on its first run, so the scale and the sequencer component are built
            // only once even if the info changes later.
            Presenter.RewardMultiplierInfo.OnChange -= OnRewardMultiplierUpdated;

            RewardScale.GenerateScale(Presenter.MultiplierLevels);
            // Position of the level whose multiplier equals the current one; List.FindIndex gives
            // -1 when none matches.
            int levelIndex = Presenter.MultiplierLevels.FindIndex(level => level.Multiplier == multiplier.Multiplier);

            InitialFillPercent = RewardSequencer.CalculateStartingFillPercent(multiplier, Presenter.MultiplierLevels, levelIndex);
            InitSeqencer(levelIndex);
        }

        private void InitSeqencer(int maxLevelIndex)
        {
            RewardSequencer = gameObject.AddComponent<RewardSequencer>();
            // Handlers are attached before the sequence begins, so no mark or completion event
            // raised once it runs is missed.
            AddRewardListners();
            RewardSequencer.Init(new RewardFillAnimator(FillMask, FillValueDecreaseCurve), BeginSequenceDelay, FillValueDecreaseTime, TIME_BETWEEN_DECREASE_STEPS);
            RewardSequencer.BeginPowerDrainSequence(maxLevelIndex, InitialFillPercent, WillAnimateDrain());
        }

        /// <summary>
        /// DoAnimateMark forwards a level index to the scale, which maps it onto its reversed mark
        /// list; overrides can add more handlers.
        /// </summary>
        protected virtual void AddRewardListners()
        {
            RewardSequencer.DoAnimateMark += RewardScale.AnimateMark;
            RewardSequencer.SequenceComplete += SequenceComplete;
        }

        private void DestroySequencer()
        {
            // Disposes, removes the component and clears the reference, in that order; nothing may
            // use RewardSequencer after this.
            RewardSequencer.Dispose();
            Destroy(RewardSequencer);
            RewardSequencer = null;
        }

        private void SequenceComplete()
        {
            DestroySequencer();

            // The sequence ends by switching off the power-up state of the wheel animation above
            // this view; an exception is thrown if none is found among the parents.
            DailyWheelAnimation gameView = GetComponentInParent<DailyWheelAnimation>();
            if (gameView == null)
            {
                throw new Exception("Reward multiplier could not locate DailyWheelAnimation in parent.");
            }
            gameView.SetPowerUpState(false);
        }
    }
}
