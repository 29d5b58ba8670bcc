/*
 * Plays the level-up sequence when the experience bar fills to max. It shows the coin animator and
 * frame glow, registers with the bar as a snappable, and loads a notification prefab that is
 * queued with the coin reward. Finishing needs two events: the first coin reaching its target,
 * which collects the reward unless snapped, and the notification completing. Only when both have
 * happened does it notify the bar and the presenter, and the _completed flag makes that happen
 * once. Snap marks the sequence completed and snapped, so the later callbacks skip the reward and
 * the completion notices.
 */
using System;
using JalraTo.Core.Animations.Snappable;
using JalraTo.Core.Fx;
using JalraTo.Mvp.Presenters.LevelUp;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Views;
using UnityEngine;
using UnityEngine.UI;

namespace JalraTo.Mvp.Views
{
    [RequireComponent(typeof(ExperienceBarView))]
    [RequireComponent(typeof(GameObjectLoader))]
    public class LevelUpAnimationView : ViewBehaviour<LevelUpAnimationPresenter>, ISnappable
    {
        private const string LevelUpCoinAnimatorTrigger = "Play";

        [SerializeField] private Animator _experienceBarLevelUpCoinsAnimator;
        [SerializeField] private Animator _experienceBarFrameGlowAnimation;
        [SerializeField] private ParticleAttractor _particleAttractor;
        [SerializeField] private Image _experienceBarFill;

        [SerializeField] private NotificationsQueueView _notificationsQueueView;
        [SerializeField, PrefabPath("Notification Prefab")] private string _notificationPrefabPath;

        private GameObject _levelUpNotification;
        private ExperienceBarView _experienceBarView;
        private GameObjectLoader _gameObjectLoader;
        private LevelUpNotificationView _notificationView;

        [SerializeField] private GameObject _targetContainer;
        /// <summary>
        /// Falls back to this GameObject when no container is assigned in the inspector.
        /// </summary>
        private GameObject TargetContainer
        {
            get
            {
                if (_targetContainer == null)
                    _targetContainer = gameObject;
                return _targetContainer;
            }
        }

        private bool _snapped;

        /// <summary>
        /// The coin animator stays hidden until a level-up. The three subscriptions made here are
        /// removed in OnDestroy.
        /// </summary>
        private void Awake()
        {
            _gameObjectLoader = GetComponent<GameObjectLoader>();
            _experienceBarView = GetComponent<ExperienceBarView>();

            _experienceBarLevelUpCoinsAnimator.gameObject.SetActive(false);
            _experienceBarView.OnExperienceBarFilledToMax += OnExperienceBarFilledToMax;
            _particleAttractor.OnCompleted += OnCoinsFlowingCompleted;
            _particleAttractor.OnFirstParticleAttracted += OnFirstCoinReachedTarget;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _particleAttractor.OnCompleted -= OnCoinsFlowingCompleted;
            _experienceBarView.OnExperienceBarFilledToMax -= OnExperienceBarFilledToMax;
            _particleAttractor.OnFirstParticleAttracted -= OnFirstCoinReachedTarget;
        }

        private void OnExperienceBarFilledToMax()
        {
            // Resets the per-level-up flags, so a level-up arriving after an earlier one starts
            // from a clean state.
            _firstCoinReachedTarget = _notificationCompleted = false;
            _experienceBarFill.gameObject.SetActive(false);
            _experienceBarLevelUpCoinsAnimator.gameObject.SetActive(true);
            _experienceBarLevelUpCoinsAnimator.SetTrigger(LevelUpCoinAnimatorTrigger);
            _experienceBarFrameGlowAnimation.SetTrigger("PlayAnimation");
            _experienceBarView.AddSnappable(this);
            _snapped = false;
            _completed = false;

            // A notification left over from an earlier level-up is taken out of the queue and
            // notified before the new one loads.
            if (_notificationView != null)
            {
                _notificationsQueueView.RemoveFromQueue(_notificationView);
                _notificationView.NotifyOfAnimationCompleted();
            }

            _gameObjectLoader.AddRequest(
                new GameObjectLoadRequest(
                    _notificationPrefabPath,
                    TargetContainer,
                    notificationViewGameObject =>
                    {
                        // Stored here so the completion handler can unsubscribe from it and
                        // destroy it.
                        _notificationView = notificationViewGameObject.GetComponent<LevelUpNotificationView>();
                        _notificationView.SetCoinRewardValue(Presenter.LevelUpCoinReward);
                        _notificationView.OnCompleted += OnNotificationAnimationCompleted;
                        _notificationsQueueView.AddNotification(_notificationView);
                    }));
            _gameObjectLoader.Load();
        }

        private void OnNotificationAnimationCompleted(IQueueableNotification notification)
        {
            _notificationView.OnCompleted -= OnNotificationAnimationCompleted;
            _notificationView.DestroyNotification();
            _notificationView = null;
            // When snapped, the notification is still cleaned up, but the completion step and
            // OnSnappableComplete are skipped.
            if (!_snapped)
            {
                _notificationCompleted = true;
                TryToFinishLevelUpAnimation();
                OnSnappableComplete.Call(this);
            }
        }

        private void OnCoinsFlowingCompleted()
        {
            _experienceBarFill.gameObject.SetActive(true);
            _experienceBarLevelUpCoinsAnimator.gameObject.SetActive(false);
            // Once the coins have flowed, the fill image returns and the bar fills to the new
            // level's value.
            _experienceBarView.FillExperienceBarToNewLevelFillValue();
        }

        private bool _firstCoinReachedTarget;

        private void OnFirstCoinReachedTarget()
        {
            _firstCoinReachedTarget = true;
            if (!_snapped)
            {
                Presenter.CollectCoinReward();
            }

            TryToFinishLevelUpAnimation();
        }

        private bool _notificationCompleted;
        private bool _completed;

        public event Action<ISnappable> OnSnappableComplete;

        private void TryToFinishLevelUpAnimation()
        {
            // Either event may come first. For example, if the coin arrives first, this call does
            // nothing, and the later notification completion finishes the sequence.
            if (_notificationCompleted && _firstCoinReachedTarget && !_completed)
            {
                _completed = true;
                _experienceBarView.OnLevelUpAnimationCompleted();
                Presenter.OnLevelUpAnimationCompleted();
            }
        }

        /// <summary>
        /// Setting _completed here stops TryToFinishLevelUpAnimation from ever notifying the bar or
        /// the presenter for this level-up.
        /// </summary>
        public void Snap()
        {
            _completed = true;
            _snapped = true;
            _particleAttractor.Snap();
        }
    }
}
