/*
 * Tweens a coin count with DOTween and formats it with digit grouping. The owner must assign all
 * three callbacks first, since the handlers call them without a null check. Each callback reads
 * the running value through GetCoinValue.
 */
using System;
using DG.Tweening;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup
{
    public class WinAmmountTweener
    {
        public Action Start;
        public Action Update;
        public Action Complete;

        private Tweener _rewardTextTween;
        private long _coinAmmount;
        private long _finalTarget;
        
        public string GetCoinValue()
        {
            return _coinAmmount.ToString("N0");
        }

        public void TweenFromTo(long minValue, long maxValue, float duration)
        {
            // Killing the old tween first means a new band count replaces the running one instead
            // of both writing the count.
            KillTweens();

            _finalTarget = maxValue;
            _coinAmmount = minValue;

            _rewardTextTween = DOTween.To(()=> _coinAmmount, x=> _coinAmmount = x, maxValue, duration)
               .OnStart(HandleStart)
               .OnUpdate(HandleUpdate)
               .OnComplete(HandleComplete);
        }

        private void HandleStart()
        {
            Start();
        }

        private void HandleUpdate()
        {
            Update();
        }

        private void HandleComplete()
        {
            // Sets the exact target before the final callback, so the last text shows the full
            // value.
            _coinAmmount = _finalTarget;
            Complete();
        }

        private void KillTweens()
        {
            if (_rewardTextTween != null)
            {
                _rewardTextTween.Kill();
                _rewardTextTween = null;
            }
        }
    }
}
