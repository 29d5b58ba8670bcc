/*
 * Links a RewardSequencer to the first DailyWheelRewardView found in the scene. Animation level
 * updates are forwarded to the view's SetMultiplierEffect. When the sequence completes, the
 * wheel's power-up state is switched off. OnDestroy uses the references set in Initialize to
 * unsubscribe both handlers, then disposes the sequencer.
 */
using JetBrains.Annotations;
using SelneTia.JalraTo.CashmanRewards.Views.DailyWheel;
using SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Components;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Behaviours
{
    public class DailyWheelRewardMultiplierBarBehaviour : MonoBehaviour, IMultiplierBarBehaviour
    {
        private RewardSequencer _rewardSequencer;
        private DailyWheelRewardView _dailyWheelRewardView;
        private DailyWheelAnimation _dailyWheelAnimation;

        public void Initialize(RewardSequencer rewardSequencer)
        {
            _rewardSequencer = rewardSequencer;
            _dailyWheelRewardView = FindObjectOfType<DailyWheelRewardView>();
            // The wheel animation component is expected on the same object as the found reward
            // view.
            _dailyWheelAnimation = _dailyWheelRewardView.GetComponent<DailyWheelAnimation>();
            _rewardSequencer.OnAnimationLevelUpdate += _dailyWheelRewardView.SetMultiplierEffect;
            _rewardSequencer.SequenceComplete += OnSequenceCompleted;
        }

        private void OnSequenceCompleted()
        {
            _dailyWheelAnimation.SetPowerUpState(false);
        }

        private void OnDestroy()
        {
            _rewardSequencer.OnAnimationLevelUpdate -= _dailyWheelRewardView.SetMultiplierEffect;
            _rewardSequencer.SequenceComplete -= OnSequenceCompleted;
            // This behaviour disposes the sequencer it was handed, so the sequencer is finished
            // with once this object is destroyed.
            _rewardSequencer.Dispose();
        }
    }
}
