/*
 * A queueable notification that shows a coin reward, plays its Close animation when tapped, and
 * reports completion to the queue at most once.
 */
namespace JalraTo.Mvp.Views {
    #region Usings

    using System;
    using SelneTia.JalraTo.Core.Extensions.CSharp;
    using SelneTia.JalraTo.Mvp.Localization;
    using SelneTia.JalraTo.Mvp.Views;
    using SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable;
    using TMPro;
    using UnityEngine;

    #endregion

    public class LevelUpNotificationView : BasicViewBehaviour, IQueueableNotification, IDestroyableNotification {
        #region Fields

        [SerializeField] private TextMeshProUGUI _coinRewardText;
        [SerializeField] private Animator _animator;

        /// <summary>
        /// Raised from NotifyOfAnimationCompleted, at most once for each instance.
        /// </summary>
        public event Action<IQueueableNotification> OnCompleted;

        private bool _destroyed;
        private bool _completed;

        #endregion

        #region Properties

        GameObject IQueueableNotification.gameObject {
            get { return gameObject; }
        }

        #endregion

        #region Public Methods

        public void NotifyOfAnimationCompleted() {
            // Both flags guard the event, so repeated calls or calls after Destroy raise nothing.
            if(_destroyed || _completed) {
                return;
            }
            _completed = true;
            OnCompleted.Call(this);
        }

        public void DestroyNotification() {
            // Unlike Destroy, this does not set _destroyed.
            Destroy(gameObject);
        }

        public void SetCoinRewardValue(long value) {
            // Formats the value with group separators ("N0") into the translated template's {0}
            // slot; for example, 1234567 becomes "1,234,567" under an English culture.
            _coinRewardText.text = String.Format(Translate(TranslationKeys.REWARD_COMPONENT_COIN_REWARD_DESCRIPTION), value.ToString("N0"));
        }

        public void Show() {
        }

        public void DismissByTap() {
            // Checks layer 0 so repeated taps do not restart a Close animation that is already
            // playing.
            if(!_animator.GetCurrentAnimatorStateInfo(0).IsName("Close")) {
                _animator.Play("Close");
            }
        }

        public void Destroy() {
            // The flag makes repeated calls harmless and blocks later completion events.
            if(_destroyed) {
                return;
            }
            _destroyed = true;
            Destroy(gameObject);
        }

        #endregion
    }
}
