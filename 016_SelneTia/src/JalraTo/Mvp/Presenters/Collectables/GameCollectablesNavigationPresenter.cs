/*
 * Manages the in-game collectables entry point: box delivery notifications are queued and shown
 * one at a time by raising BoxDelivered, and a user click on one queues an open-box action. The
 * queue head becomes the current notification, but it is raised only while the presenter is in its
 * state, no spin is running, no new bets or level-up popup is pending and no open-box request is
 * outstanding; otherwise it waits for CheckPublishNotification, run on spin end, level up, restart
 * completion, state entry and a queued resume action. The view must call DequeueNotification when
 * done to advance the queue.
 */
using System;
using JalraTo.Mvp.Models.LevelUp;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Collectables;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Models.Notifications.Impl;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public class GameCollectablesNavigationPresenter : CollectablesNavigationPresenter, IExitStateHandler, IEnterStateFinallyHandler
    {
        
        /// <summary>
        /// Driven by GDK play events: true from PlayStarted until PlayEnded; a change to false
        /// triggers a publish check.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isSpinning = new MutableBindableProperty<bool>();
        private readonly MutableBindableProperty<bool> _isAutoSpinning = new MutableBindableProperty<bool>();

        private CollectablesBoxesFactory _boxesFactory;
        public CollectablesBoxesFactory BoxesFactory
        {
            get { return _boxesFactory ?? (_boxesFactory = new CollectablesBoxesFactory(CollectablesModel, AssetModel, true)); }
        }

        protected override int NavigationActionPriority
        {
            get { return ActionsPriorities.InGameCollectablesAction; }
        }

        /// <summary>
        /// Set when the user clicks a notification and cleared only by ClearPendingBox, the
        /// open-box action's callback; while set, nothing is published and further clicks are
        /// rejected.
        /// </summary>
        public bool IsOpenBoxPending
        {
            get { return _pendingOpenBoxNotification != null; }
        }

        private bool LevelUpWithPopupPending
        {
            get { return LevelUpModel.IsPending && LevelUpModel.CurrentLevelUpReward.HasToBeDisplayedInLevelUpPopup(); }
        }

        private ICashmanLevelUpModel LevelUpModel
        {
            get { return Locator.Get<ICashmanLevelUpModel>(); }
        }

        public event Action<IBoxDeliveryNotification> BoxDelivered;
		
        public event Action NeedShowButton;		

        private bool _isFirstStateEnter = true;

        private ICashmanGameModel GameModel
        {
            get { return Locator.Get<ICashmanGameModel>(); }
        }
        private IGameTile CurrentGameTile
        {
            get { return GameModel.CurrentGame; }
        }

        private SelneTia.CyleBex.DataContracts.IGameConfiguration CurrentGame
        {
            get { return CurrentGameTile.Game; }
        }

        /// <summary>
        /// Delivered notifications in arrival order; the head stays in the queue while it is
        /// current and is removed only by DequeueNotification.
        /// </summary>
        private readonly System.Collections.Generic.Queue<IBoxDeliveryNotification> _boxNotifications = new System.Collections.Generic.Queue<IBoxDeliveryNotification>();
        private IBoxDeliveryNotification _currentNotification;

        private IGdkModel GdkModel
        {
            get { return Locator.Get<IGdkModel>(); }
        }

        private bool _isInState;

        public bool DoesGameExist
        {
            get { return GameModel.HasCurrentGame; }
        }

        private IBoxDeliveryNotification _pendingOpenBoxNotification;
        private ICashmanNotificationsModel NotificationsModel
        {
            get { return Locator.Get<ICashmanNotificationsModel>(); }
        }

        private int _navigationActionPriority;
        private object _payload;

        private IActionsModel ActionsModel
        {
            get { return Locator.Get<IActionsModel>(); }
        }

        /// <summary>
        /// Besides answering, this has a side effect: when new bets were unlocked or a level-up
        /// popup is pending, it queues an action that calls CheckPublishNotification again, so the
        /// notification waits behind those actions instead of being dropped.
        /// </summary>
        private bool CanPublishNotifications()
        {
            if (!_isInState || _isSpinning.Value)
            {
                return false;
            }

            if (GameModel.NewBetsUnlocked || LevelUpWithPopupPending)
            {
                var resumeNotificationPublishingAction = new ExecuteMethodAction(CheckPublishNotification, ActionsPriorities.Default);
                ActionsModel.AddActionUnique(resumeNotificationPublishingAction, "ResumeCollectablesNotificationPublishing");
                return false;
            }
            return !IsOpenBoxPending;
        }

        public BindableProperty<bool> IsSpinning
        {
            get { return _isSpinning; }
        }

        public BindableProperty<bool> IsAutoSpinning
        {
            get { return _isAutoSpinning; }
        }

        private void OnEnable()
        {
            Subscribe();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }

        public void OnEnterStateFinally()
        {
            _isInState = true;
            // _isInState is set first so this check can pass; a notification that arrived while
            // outside the state is raised here.
            CheckPublishNotification();

            // Only on the first entry: if play is already running, the spin flags are set as if
            // PlayStarted had fired; otherwise NeedShowButton is raised.
            if (_isFirstStateEnter)
            {
                var gdkModel = Locator.Get<IGdkModel>();
                if (gdkModel.IsPlaying)
                {
                    OnPlayStarted();
                }
                else
                {
                    NeedShowButton.Call();
                }
                _isFirstStateEnter = false;
            }
        }

        public void OnExitState()
        {
            _isInState = false;
        }

        private void Subscribe()
        {
            NotificationsModel.Subscribe<BoxDeliveryNotification>(OnBoxDelivered);
            GdkModel.PlayStarted += OnPlayStarted;
            GdkModel.PlayEnded += OnPlayEnded;
            // AddListenerAndCallIt runs the handler immediately, so enabling the presenter while
            // not spinning also performs a publish check.
            _isSpinning.AddListenerAndCallIt(OnSpinningChangedValue);
            LevelUpModel.OnLevelUp += CheckPublishNotification;
            GdkModel.RestartCompleted += CheckPublishNotification;
        }
        

        private void Unsubscribe()
        {
            NotificationsModel.Unsubscribe<BoxDeliveryNotification>(OnBoxDelivered);
            GdkModel.PlayStarted -= OnPlayStarted;
            GdkModel.PlayEnded -= OnPlayEnded;
            _isSpinning.OnChange -= OnSpinningChangedValue;
            LevelUpModel.OnLevelUp -= CheckPublishNotification;
            GdkModel.RestartCompleted -= CheckPublishNotification;
        }

        private void OnPlayStarted()
        {
            _isSpinning.Value = true;

            _isAutoSpinning.Value = GdkModel.IsAutospinning;
        }

        private void OnSpinningChangedValue(bool isSpinning)
        {
            if (!isSpinning)
            {
                CheckPublishNotification();
            }
        }

        private void OnPlayEnded()
        {
            _isSpinning.Value = false;
            _isAutoSpinning.Value = GdkModel.IsAutospinning;
        }

        private void OnBoxDelivered(IBoxDeliveryNotification notification)
        {
            QueueNotification(notification);
        }

        /// <summary>
        /// Publishes straight away only when nothing is current; otherwise the new notification
        /// waits behind the current one. For example, with A and B arriving during a spin: A
        /// becomes current but isn't raised, B only queues, the spin end raises A, and
        /// DequeueNotification(A) makes B current.
        /// </summary>
        private void QueueNotification(IBoxDeliveryNotification notification)
        {
            _boxNotifications.Enqueue(notification);
            if (_currentNotification == null)
            {
                PublishNotification(notification);
            }
        }

        /// <summary>
        /// Removes the head only when it is the same instance as the argument; a mismatch just
        /// logs. Either way the head left in the queue, if any, is then published, so after a
        /// mismatch the existing head is published again.
        /// </summary>
        public void DequeueNotification(IBoxDeliveryNotification notification)
        {
            if (_boxNotifications.Count > 0)
            {
                if (ReferenceEquals(_boxNotifications.Peek(), notification))
                {
                    _boxNotifications.Dequeue();
                    _currentNotification = null;
                }
                else
                {
                    Log.Warn(this, "Trying to dequeue notification that isn't first in queue");
                }
            }
            TryPublishNext();
        }

        private void TryPublishNext()
        {
            if (_boxNotifications.Count > 0)
            {
                PublishNotification(_boxNotifications.Peek());
            }
        }

        /// <summary>
        /// A notification whose album is no longer the current album is removed through
        /// DequeueNotification, which moves on to the next one; a valid one becomes current even
        /// when publishing is blocked, so a later CheckPublishNotification retries it.
        /// </summary>
        private void PublishNotification(IBoxDeliveryNotification notification)
        {
            if (notification == null)
            {
                return;
            }
            
            if (!IsStillValid(notification))
            {
                DequeueNotification(notification);
                return;
            }

            _currentNotification = notification;
            if (!CanPublishNotifications())
            {
                return;
            }
            BoxDelivered.Call(_currentNotification);
        }

        /// <summary>
        /// Retries the current notification if one is set, else starts on the queue head; every
        /// retry trigger in this class goes through this method.
        /// </summary>
        public void CheckPublishNotification()
        {
            if (_currentNotification != null)
            {
                PublishNotification(_currentNotification);
            }
            else
            {
                TryPublishNext();
            }
        }

        public void UserClickedNotification(IBoxDeliveryNotification notification)
        {
            // Only one open-box request may be outstanding; a second click is logged and ignored
            // until ClearPendingBox runs.
            if (IsOpenBoxPending)
            {
                Log.Warn(this, "Already have a pending box open request");
                return;
            }
            
            if(!IsStillValid(notification))
            {
                Log.Warn(this, "UserClicked invalid notification");
                return;
            }

            CreateOpenBoxAction(notification);
        }

        private void CreateOpenBoxAction(IBoxDeliveryNotification notification)
        {
            _pendingOpenBoxNotification = notification;
			
            // ClearPendingBox is handed to the action as its callback, which is the only way the
            // pending request is released.
            var openBoxAction = new OpenCollectablesBoxAction(notification.Album, notification.BoxTier, CollectablesOpenBoxLocationType.FromSlotNotification, ActionsPriorities.InGameCollectablesAction, ClearPendingBox);														
            ActionsModel.AddActionUnique(openBoxAction, "OpenBox");
        }

        private bool IsStillValid(IBoxDeliveryNotification notification)
        {
            // A notification is valid only while a current album exists and its id matches the
            // notification's album; notifications for any other album are dropped or ignored.
            return CollectablesModel.HasCurrentAlbum && 
                   CollectablesModel.CurrentAlbum.Value.Id == notification.Album.Id;
        }

        private void ClearPendingBox()
        {
            Log.Info(this, "Clearing Pending Box");
            _pendingOpenBoxNotification = null;
        }
    }
}
