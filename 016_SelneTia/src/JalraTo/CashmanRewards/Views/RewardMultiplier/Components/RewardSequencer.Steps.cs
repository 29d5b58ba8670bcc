using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Components
{
    /// <summary>
    /// The drain steps: each step marks one level, from one below the top down to -1, and the
    /// step at -1 empties the bar and completes the sequence.
    /// </summary>
    public partial class RewardSequencer
    {
        private void ConsiderSequenceStep()
        {
            if (_currentLevelIndex < -1)
            {
                return;
            }

            _doAnimateMark.Call(_currentLevelIndex);
            float fillMaskValue = CalculateXpFill(_currentLevelIndex);

            if (_currentLevelIndex == -1)
            {
                TweenRewardFill(fillMaskValue, _fillValueDecreaseTime, () => _onSequenceComplete.Call());
                return;
            }

            // Share of the drain done after this step, e.g. max 3 at index 2 gives 1/3 and index
            // 0 gives 1.
            _onAnimationLevelUpdate.Call(_animationStep * (_maxLevelIndex - _currentLevelIndex), _timeBetweenDecreaseSteps);
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CoroutineScheduler.ExecuteAfterSeconds(_spawnParticlesDelay, () =>
            {
                _oneShotParticleEmitter.SpawnParticles();
            }), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
            TweenRewardFill(fillMaskValue, _fillValueDecreaseTime, NextSequenceStep);
        }
    }
}
