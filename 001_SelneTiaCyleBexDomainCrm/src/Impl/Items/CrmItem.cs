/*
 * Represents one offer as it moves from Pending through Ready and Open to Closed, with subclasses
 * binding it to a queue or collection. On creation it sets ready and expiry times and logs
 * receipt. Show downloads assets when needed, then hands the item to the manager, or suspends or
 * expires it. Each action goes through Apply, which requests the transition, lets the subclass
 * remove the item once Closed, and settles the promise with the logger's result.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm.Impl.Collections;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Items
{
    internal abstract class CrmItem : ICrmItem, IComparable<CrmItem>, IDisposable
    {
        internal static double DefaultExpiration = 300; // 5 minutes

        private const string ShownAction = "shown";
        private const string ClickedAction = "clicked";
        private const string ClosedAction = "closed";
        private const string ExpiredAction = "expired";
        private const string FailedToLoadAction = "crm_failed_to_load";
        private const string ReceivedAction = "crm_received";
        private const string CantChangeStateMessage = "Can't change crm state.";

        /// <summary>
        /// Shared counter that gives each item a rising Id, which CompareTo uses to keep arrival
        /// order among equal priorities.
        /// </summary>
        private static int _nextId;

        protected readonly CrmManager Manager;

        private CrmState _state;

        private readonly bool _topPriority;
        public readonly Type DeliveryMethodType;
        public readonly Type TargetType;

        private int Id { get; set; }

        public ICrm Crm { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public DateTime ReadyTime { get; private set; }
        public ICrmAssets Assets { get; private set; }

        public bool IsShown { get; private set; }

        protected abstract void Suspend();
        protected abstract void Remove();

        protected CrmItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType, bool topPriority = false)
        {
            IsShown = false;
            if (crm == null) throw new ArgumentNullException("crm");
            if (manager == null) throw new ArgumentNullException("manager");

            Id = _nextId++;

            Crm = crm;
            Manager = manager;
            DeliveryMethodType = deliveryMethodType;
            TargetType = targetType;
            _state = CrmState.Pending;
            _topPriority = topPriority;

            var now = DateTime.UtcNow;
            // A missing or non-positive Expiration falls back to DefaultExpiration; a null
            // Expiration and a Delay of 20 give expiry in 300 s and readiness in 20 s.
            ExpirationTime = now + TimeSpan.FromSeconds(Crm.Expiration > 0 ? Crm.Expiration.Value : DefaultExpiration);
            ReadyTime = Crm.Delay > 0 ? now + TimeSpan.FromSeconds(Crm.Delay) : now;

            if (Manager.ActionLogger != null) Manager.ActionLogger.LogEvent(ReceivedAction, crm.OfferId);
        }

        public string OfferId { get { return Crm.OfferId; } }
        public ICrmDeliveryMethod DeliveryMethod { get { return Crm.DeliveryMethod; } }

        public int CompareTo(CrmItem other)
        {
            // Top-priority items rank ahead of all others. Within the same group a lower Priority
            // ranks first (1 - 3 = -2 puts priority 1 ahead), and ties go to the older item.
            if (_topPriority)
            {
                if (!other._topPriority) return -1;
            }
            else
            {
                if (other._topPriority) return 1;
            }

            return Crm.Priority == other.Crm.Priority ? Id - other.Id : Crm.Priority - other.Crm.Priority;
        }

        public bool IsOnTheClient { get { return _state == CrmState.Ready || _state == CrmState.Open; } }
        protected virtual bool IsEnabled { get { return Manager.IsEnabled; } }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Assets != null) Assets.Dispose();
            ChangeState(CrmState.Closed);
        }

        public void Show()
        {
            // Only a Pending item starts showing, so repeated calls during a download or while on
            // show do nothing.
            if (_state != CrmState.Pending) return;

            var downloadable = DeliveryMethod as ICrmDownloadableDeliveryMethod;
            // Assets are fetched only once. Without a downloader, or for a non-downloadable
            // method, the item goes straight to the client.
            if (downloadable != null && Assets == null && Manager.Downloader != null)
            {
                Manager.Downloader
                    .Download(downloadable)
                    .Then(streams =>
                    {
                        Assets = new CrmAssets(streams);

                        // The item may have been closed while the download ran, so only a
                        // still-pending item goes on.
                        if (_state != CrmState.Pending) return;

                        // Expiry is checked again because the download took time. A disabled
                        // collection gets the item suspended instead, leaving it Pending with its
                        // assets for a later Show.
                        if (DateTime.UtcNow > ExpirationTime) Expire();
                        else if (IsEnabled) SendToTheClient();
                        else Suspend();
                    })
                    .Fail(error =>
                    {
                        // A failed download closes the item with its own failed-to-load event.
                        FailLoading();
                    });
            }
            else
            {
                SendToTheClient();
            }
        }

        protected virtual void SendToTheClient()
        {
            ChangeState(CrmState.Ready);
            Manager.Show(this);
        }
        
        public IPromise Shown()
        {
            var output = new Promise();

            // A second Shown report fails, as does one after the item already reached Open, for
            // example through a click on a non-queued item.
            if (_state == CrmState.Open || IsShown)
            {
                output.ReportFail(new Exception(CantChangeStateMessage));
            }
            else
            {
                IsShown = Apply(CrmState.Open, ShownAction, output);
            }

            return output;
        }

        public IPromise Clicked(IDictionary<string, string> data = null)
        {
            var output = new Promise();
            // Queued items close on click, which frees the queue for the next one; other items
            // stay Open.
            Apply(this is CrmQueuedItem ? CrmState.Closed : CrmState.Open, ClickedAction, output, data);
            return output;
        }

        public IPromise ItemClicked(int index = 0, IDictionary<string, string> data = null)
        {
            // The index is not used, so any item click counts as a click on the offer.
            return Clicked(data);
        }

        public IPromise Closed()
        {
            var output = new Promise();
            Apply(CrmState.Closed, ClosedAction, output);
            return output;
        }

        public IPromise Expire()
        {
            Log.Debug(this, "Expired crm, offer ID: {0}", Crm.OfferId);
            var output = new Promise();
            Apply(CrmState.Closed, ExpiredAction, output);
            return output;
        }

        IPromise FailLoading()
        {
            Log.Debug(this, "Failed to load crm, offer ID: {0}", Crm.OfferId);
            var output = new Promise();
            Apply(CrmState.Closed, FailedToLoadAction, output);
            return output;
        }

        private bool Apply(CrmState state, string actionName, IPromise output, IDictionary<string, string> data = null)
        {
            // A refused transition fails the promise and skips logging, so an action is logged
            // only once its state change has taken effect.
            if (!ChangeState(state))
            {
                output.ReportFail(new Exception(CantChangeStateMessage));
                return false;
            }

            // Reaching Closed hands the item to its subclass to leave its collection before the
            // event is logged.
            if (_state == CrmState.Closed)
            {
                Remove();
            }

            var clickToken = DeliveryMethod == null || DeliveryMethod.Target == null ? null : DeliveryMethod.Target.Token;

            if (Manager.ActionLogger != null)
            {
                // Failed-to-load is logged without data or token, while every other action carries
                // both.
                if (actionName == FailedToLoadAction)
                {
                    Manager.ActionLogger
                        .LogEvent(FailedToLoadAction, Crm.OfferId)
                        .Then(output.Dispatch)
                        .Fail(output.ReportFail);
                }
                else
                {
                    Manager.ActionLogger
                        .Log(actionName, Crm.OfferId, data, clickToken)
                        .Then(output.Dispatch)
                        .Fail(output.ReportFail);
                }
            }
            else
            {
                // With no logger, the action succeeds at once.
                output.Dispatch();
            }

            return true;
        }

        private bool ChangeState(CrmState next)
        {
            // The state machine decides which transitions are allowed and updates _state through
            // the reference.
            return Manager.StateMachine.Change(ref _state, next);
        }
    }
}
