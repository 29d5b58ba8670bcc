/*
 * Base class for a CRM item's life cycle. The constructor records delivery timing. Show then loads
 * whatever the delivery method needs (an iframe, downloaded assets or an interstitial ad) and
 * hands the item to the manager, or fails it if loading fails or the delivery deadline passes.
 * State moves go through the manager's state machine via Apply, which removes the item on Closed
 * and settles the caller's promise after the action logger has recorded the action. Subclasses
 * supply the collection-specific Suspend, Remove and IsEnabled, and may rename logged actions.
 * Items sort by top priority, then by Crm.Priority, then by creation order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm.Exceptions;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    /// <summary>
    /// CrmItem implements both members: IsOnTheClient is true in Ready or Open, and Expire closes
    /// the item under the expired action.
    /// </summary>
    internal interface IInternalCrmItem
    {
        bool IsOnTheClient { get; }

        IPromise Expire();
    }

    internal abstract class CrmItem : IInternalCrmItem, ICrmItem, IComparable<CrmItem>, IDisposable
    {
        /// <summary>
        /// Seconds added to the scheduled delivery time to form DeliveryDeadline. Because it is a
        /// mutable static, a change affects only items created afterwards.
        /// </summary>
        internal static double DefaultExpiration = 300;
        /// <summary>
        /// Incremented once per construction to give each item its Id, which is the final
        /// tie-breaker in CompareTo.
        /// </summary>
        private static int _nextId;
        private int Id { get; set; }

        public ICrm Crm { get; private set; }
        public virtual bool ShouldCache { get { return false; } }

        protected readonly CrmManager Manager;
        private CrmState _state;
        private readonly bool _topPriority;
        protected readonly ITime Time;

        public DateTime DeliveryDeadline { get; private set; }
        public DateTime ScheduledDeliveryTime { get; private set; }
        public DateTime ExpirationTime { get; protected set; }
        
        private const string CantChangeStateMessage = "Can't change crm state.";

        public ICrmAssets Assets { get; private set; }

        public bool IsShown { get; private set; }

        public string OfferId { get { return Crm.OfferId; } }
        public ICrmDeliveryMethod DeliveryMethod { get { return Crm.DeliveryMethod; } }
        public readonly Type DeliveryMethodType;
        public readonly Type TargetType;

        protected internal const string ShownAction = "shown";
        protected internal const string ClickedAction = "clicked";
        protected internal const string ClosedAction = "closed";
        protected internal const string ExpiredAction = "expired";
        protected internal const string FailedToLoadAction = "crm_failed_to_load";
        protected internal const string ReceivedAction = "crm_received";
        protected internal const string RemovedAction = "crm_removed";

        public bool IsOnTheClient
        {
            get
            {
                return _state == CrmState.Ready || _state == CrmState.Open;
            }
        }

        public bool HasListeners
        {
            get
            {
                return Manager.HasListenersFor(this);
            }
        }

        public bool IsDefault
        {
            get { return Crm.IsDefault; }
        }

        protected virtual bool IsEnabled
        {
            get { return Manager.IsEnabled; }
        }

        public TimeSpan TimeLeft
        {
            get
            {
                // There is no expiry when both values are null, or when either one is zero. For
                // example, Expiration null with ExpiryInPerUser 0 gives MaxValue, because a null
                // compared with 0 is false but the second test is true.
                if ((Crm.Expiration == null && Crm.ExpiryInPerUser == null)
                    || (Crm.ExpiryInPerUser == 0 || Crm.Expiration == 0))
                {
                    return TimeSpan.MaxValue;
                }

                // Counts down to ExpirationTime and clamps at zero once it has passed. Before
                // SendToTheClient sets ExpirationTime, it holds DateTime's default value, so the
                // result is zero.
                DateTime now = Time.Now;
                return (now > ExpirationTime) ? TimeSpan.Zero : ExpirationTime - now;
            }
        }

        protected CrmItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType, ITime time, bool topPriority = false)
        {
            IsShown = false;

            if (crm == null)
            {
                throw new ArgumentNullException("crm");
            }

            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            if (time == null)
            {
                throw new ArgumentNullException("time");
            }

            // Id is assigned only after the argument checks pass, so a rejected construction uses
            // up no id.
            Id = _nextId++;

            Crm = crm;
            Manager = manager;

            DeliveryMethodType = deliveryMethodType;
            TargetType = targetType;

            Time = time;

            _state = CrmState.Pending;
            _topPriority = topPriority;

            var now = Time.Now;
            // Example: with Delay 30 at time T, delivery is scheduled for T+30s, and with
            // DefaultExpiration 300 the deadline is T+330s.
            ScheduledDeliveryTime = Crm.Delay > 0 ? now + TimeSpan.FromSeconds(Crm.Delay) : now;
            DeliveryDeadline = ScheduledDeliveryTime + TimeSpan.FromSeconds(DefaultExpiration);

            // The received event is logged only when an action logger is configured.
            if (Manager.ActionLogger != null)
            {
                Manager.ActionLogger.LogEvent(ReceivedAction, crm.OfferId);
            }
        }

        /// <summary>
        /// Lower results sort first: top-priority items come before the rest, then the smaller
        /// Crm.Priority, then the earlier Id. For example, priorities 2 and 5 give -3, so the
        /// priority-2 item comes first.
        /// </summary>
        public int CompareTo(CrmItem other)
        {
            if (_topPriority)
            {
                if (!other._topPriority)
                {
                    return -1;
                }
            }
            else if (other._topPriority)
            {
                return 1;
            }

            if (Crm.Priority != other.Crm.Priority)
            {
                return Crm.Priority - other.Crm.Priority;
            }

            return Id - other.Id;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Closed transition runs even when disposing is false. If the item is already Closed,
        /// the state machine rejects it and nothing else changes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (Assets != null))
            {
                Assets.Dispose();
            }

            ChangeState(CrmState.Closed);
        }

        protected abstract void Suspend();
        protected abstract void Remove();

        public void Show()
        {
            // Show does nothing once the item has left Pending.
            if (_state != CrmState.Pending)
            {
                return;
            }

            var downloadableDeliveryMethod = DeliveryMethod as ICrmDownloadableDeliveryMethod;
            var displayInterstitialAdDeliveryMethod = DeliveryMethod as ICrmDisplayInterstitialAdDeliveryMethod;

            // The checks run in order, so an iframe method takes precedence. A downloadable method
            // is loaded only if no assets exist yet and a downloader is set; otherwise it falls
            // through to the interstitial check or straight to SendToTheClient.
            if (DeliveryMethod is ICrmIframePopupDeliveryMethod)
            {
                LoadIframe();
            }
            else if ((downloadableDeliveryMethod != null)
                && (Assets == null)
                && (Manager.Downloader != null))
            {
                LoadAssets(downloadableDeliveryMethod);
            }
            else if (displayInterstitialAdDeliveryMethod != null)
            {
                LoadInterstitialAd();
            }
            else
            {
                SendToTheClient();
            }
        }

        private void LoadAssets(ICrmDownloadableDeliveryMethod deliveryMethod)
        {
            Manager
                .Downloader
                .Download(deliveryMethod)
                .Then(streams =>
                    {
                        // Assets are stored before processing, so the item owns the downloaded
                        // streams and disposes them when it closes.
                        Assets = new CrmAssets(streams);
                        ProcessCrmItem();
                    })
                .Fail(error => FailLoading());
        }

        private void LoadInterstitialAd()
        {
            if (Manager.AdsLoader != null)
            {
                Manager
                    .AdsLoader
                    .LoadInterstitial()
                    .Then(ProcessCrmItem)
                    .Fail(error => FailLoading());
            }
            else
            {
                Log.Error(this, "No configured loader for interstitial ads!");
                FailLoading();
            }
        }

        private void LoadIframe()
        {
            if (Manager.IframeLoader != null)
            {
                Manager
                    .IframeLoader
                    .Load(Crm)
                    .Then(ProcessCrmItem)
                    .Fail(error => FailLoading());
            }
            else
            {
                Log.Error(this, "No configured loader for iframe/web page!");
                FailLoading();
            }
        }

        private void ProcessCrmItem()
        {
            // Loading is asynchronous, so the item may have been closed in the meantime; this
            // check drops late results.
            if (_state != CrmState.Pending)
            {
                return;
            }

            // A load that finishes after DeliveryDeadline fails the item instead of showing it.
            if (Time.Now > DeliveryDeadline)
            {
                FailLoading();
                return;
            }
            
            if (IsEnabled)
            {
                SendToTheClient();
            }
            else
            {
                // While its collection is disabled, the item is handed to the collection through
                // Suspend and stays Pending.
                Suspend();
            }
        }
        
        protected virtual void SetExpirationTime()
        {
            // Counts from the moment of delivery; for example, Expiration 60 gives now plus 60
            // seconds. Without an Expiration the time is now.
            ExpirationTime = Time.Now;
            if (Crm.Expiration != null)
            {
                ExpirationTime += TimeSpan.FromSeconds(Crm.Expiration.Value);
            }
        }

        protected virtual void SendToTheClient()
        {
            // Order matters here: Ready is set first so IsOnTheClient is true, and ExpirationTime
            // is set before TimeLeft is read below.
            ChangeState(CrmState.Ready);
            SetExpirationTime();
            Manager.Show(this);

            if (TimeLeft != TimeSpan.MaxValue)
            {
                // The callback checks IsOnTheClient again because the item may have closed before
                // the delay ran out. It then logs expired and removes the item through the manager
                // instead of through Apply.
                Manager.DeferredCall.Execute(TimeLeft, () =>
                    {
                        if (IsOnTheClient)
                        {
                            if (Manager.ActionLogger != null)
                            {
                                Manager.ActionLogger.Log(ExpiredAction, Crm.OfferId, null, null);
                            }

                            Manager.Remove(this);
                        }
                    });
            }
        }

        public virtual IPromise Shown(CrmAction action = CrmAction.Primary)
        {
            Promise promise = new Promise();
            // Shown is refused if the item is already Open or already shown. IsShown takes Apply's
            // result, so a rejected move (for example from Pending, which cannot go to Open)
            // leaves it false and fails the promise.
            if (_state != CrmState.Open && !IsShown)
            {
                IsShown = Apply(CrmState.Open, ShownAction, promise);
            }
            else
            {
                promise.ReportFail(new Exception(CantChangeStateMessage));
            }

            return promise;
        }

        public virtual IPromise Clicked(IDictionary<string, string> data = null, CrmAction action = CrmAction.Primary)
        {
            Promise promise = new Promise();

            IList<string> invalid;
            if (IsDataValid(data, out invalid))
            {
                // Queued items close on a click, while others move to Open or stay there, since
                // Open to Open is allowed. For example, a tile that is already Open stays Open
                // when clicked.
                Apply((this is CrmQueuedItem) ? CrmState.Closed : CrmState.Open, ClickedAction, promise, data);
            }
            else
            {
                // Every failing key and value pair is listed, for example "phone -> abc".
                promise.ReportFail(new CrmValidationException(Crm, "Invalid data provided: " + string.Join(",", invalid.ToArray())));
            }

            return promise;
        }

        /// <summary>
        /// index is not used; the call behaves exactly like Clicked.
        /// </summary>
        public IPromise ItemClicked(int index = 0, IDictionary<string, string> data = null, CrmAction action = CrmAction.Primary)
        {
            return Clicked(data, action);
        }

        public virtual IPromise Closed(CrmAction action = CrmAction.Primary)
        {
            return ForcedClosed();
        }

        /// <summary>
        /// Non-virtual, so the remove-item classes close an item here without going through any
        /// subclass override of Closed.
        /// </summary>
        internal IPromise ForcedClosed()
        {
            var promise = new Promise();
            Apply(CrmState.Closed, ClosedAction, promise);
            return promise;
        }

        public IPromise Expire()
        {
            Log.Debug(this, "Expired crm, offer ID: {0}", Crm.OfferId);

            var promise = new Promise();
            Apply(CrmState.Closed, ExpiredAction, promise);
            return promise;
        }

        private IPromise FailLoading()
        {
            Log.Debug(this, "Failed to load crm, offer ID: {0}", Crm.OfferId);

            var promise = new Promise();
            Apply(CrmState.Closed, FailedToLoadAction, promise);
            return promise;
        }

        /// <summary>
        /// The move is tried first; if it is rejected, the promise fails and nothing is logged. On
        /// Closed, Remove runs before logging, so subclass cleanup happens even if logging later
        /// fails. The promise is settled from the logger's own promise, or dispatched at once when
        /// there is no logger.
        /// </summary>
        protected bool Apply(CrmState state, string actionName, IPromise output, IDictionary<string, string> data = null)
        {
            if (!ChangeState(state))
            {
                output.ReportFail(new Exception(CantChangeStateMessage));
                return false;
            }

            if (_state == CrmState.Closed)
            {
                Remove();
            }
            
            if (Manager.ActionLogger != null)
            {
                actionName = ModifyActionName(actionName);
                // Failed loads are logged through LogEvent with the offer id only, without data or
                // a target token; every other action goes through DispatchLog.
                if (actionName == FailedToLoadAction)
                {
                    Manager.ActionLogger
                        .LogEvent(FailedToLoadAction, Crm.OfferId)
                        .Then(output.Dispatch)
                        .Fail(output.ReportFail);
                }
                else
                {
                    DispatchLog(actionName, data)
                        .Then(output.Dispatch)
                        .Fail(output.ReportFail);
                }
            }
            else
            {
                output.Dispatch();
            }

            return true;
        }

        protected virtual string ModifyActionName(string actionName)
        {
            return actionName;
        }

        protected IPromise DispatchLog(string eventType, IDictionary<string, string> data = null)
        {
            // The target token is passed only when both the delivery method and its target exist;
            // otherwise null is passed.
            return Manager.ActionLogger.Log(eventType, Crm.OfferId, data, DeliveryMethod == null ? null : (DeliveryMethod.Target == null ? null : DeliveryMethod.Target.Token));
        }

        private bool ChangeState(CrmState next)
        {
            return Manager.StateMachine.Change(ref _state, next);
        }

        internal static bool IsValidPhoneNumber(string phoneNumber)
        {
            // Accepts an optional country prefix (+ or 00 and one to three digits, optionally
            // followed by a single digit in parentheses), an optional area code of three to five
            // digits in parentheses, then three or four groups of two to four digits separated by
            // optional spaces or hyphens. For example, "12 34 56" matches.
            Regex phoneRegex = new Regex(@"^((\+|0{2})?\d{1,3}([ -]?\(\d\))?[ -]?)?(\(\d{3,5}\)[ -]?)?((\d{2,4}[ -]?){2,3}\d{2,4})$");
            return phoneRegex.IsMatch(phoneNumber);
        }

        private static bool IsValidEmail(string email)
        {
            return true;
        }

        /// <summary>
        /// Keys of the clicked data that pick a validator; keys without an entry are not checked,
        /// and lookup is case-sensitive.
        /// </summary>
        private static readonly IDictionary<string, Func<string, bool>> _validators = new Dictionary<string, Func<string, bool>> {{"phone", IsValidPhoneNumber}, {"email", IsValidEmail}};

        private bool IsDataValid(IDictionary<string, string> data, out IList<string> invalid)
        {
            // Validation applies only when the target itself is a user-provided-detail target;
            // other items accept any data. For example, {"phone": "abc"} yields the entry "phone
            // -> abc" and returns false.
            if ((Crm != null)
                && (Crm.DeliveryMethod != null)
                && (Crm.DeliveryMethod.Target is ICrmUserProvidedDetailTarget))
            {
                invalid = new List<string>();
                foreach (var pair in data)
                {
                    if (_validators.ContainsKey(pair.Key) && !_validators[pair.Key](pair.Value))
                    {
                        invalid.Add(string.Format("{0} -> {1}", pair.Key, pair.Value));
                    }
                }

                return invalid.Count == 0;
            }

            invalid = null;
            return true;
        }

    }
}
