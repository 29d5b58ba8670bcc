/*
 * Default win popup that starts a coin burst from the collect button toward a configured target
 * when the player collects. When the burst's animation completes, it calls OnExitSequenceComplete,
 * which lets the presenter exit its state.
 */
using SelneTia.JalraTo.Fx;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.Jackpots.SingleJackpotWin.Control
{
    public class DefaultInGameJackpotWonView : BaseInGameJackpotWonView
    {
        [SerializeField] private Transform _coinTarget;
        [SerializeField] private CoinBurst _coinBurst;

        protected override void Init()
        {
            base.Init();
            // This subscription is matched by the unsubscribe in OnDestroy. Without it, the popup
            // would never report that its exit sequence is complete.
            _coinBurst.AnimationCompletedAction += OnExitSequenceComplete;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _coinBurst.AnimationCompletedAction -= OnExitSequenceComplete;
        }

        protected override void CollectButtonClicked()
        {
            // The burst is aimed and positioned before Go so that it flies from the button's
            // current position to _coinTarget.
            _coinBurst.Target = _coinTarget;
            _coinBurst.transform.position = CollectButton.transform.position;
            _coinBurst.Go();

            // The base call runs last because it hides the button, and the button's position has
            // already been copied into the burst.
            base.CollectButtonClicked();
        }
    }
}
