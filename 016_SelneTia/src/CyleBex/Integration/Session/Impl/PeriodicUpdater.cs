/*
 * Base for services that repeat one server call through a shared update controller. Subclasses
 * supply the call through CallDelegate. StartUpdating marks the updater started and, when the
 * internet is reachable, registers a periodic schedule whose handle is stored in Handle. While
 * started, reachability changes cancel or restore that schedule, and a reconnect of the optional
 * push service queues one extra call. StopUpdating clears the flag and cancels the schedule;
 * Dispose unsubscribes from both event sources and then stops.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.Faye;
using SelneTia.CyleBex.Integration.Reachability;

namespace SelneTia.CyleBex.Integration.Session.Impl
{
    public abstract class PeriodicUpdater : IPeriodicUpdater, IDisposable
    {
        readonly INetworkReachability _networkReachability;
        readonly IFayeService _fayeService;
        /// <summary>
        /// Set by StartUpdating and cleared by StopUpdating. The event handlers check it, so
        /// network or reconnect events never start updates nobody asked for.
        /// </summary>
        bool _isStarted;

        protected abstract IBasePromise CallDelegate();

        /// <summary>
        /// Non-null exactly while this updater's periodic schedule is registered with the
        /// controller.
        /// </summary>
        public uint? Handle { get; private set; }

        /// <summary>
        /// Stays zero until a subclass sets it, so starting before that schedules with a zero
        /// period.
        /// </summary>
        TimeSpan _period = TimeSpan.Zero;
        public TimeSpan Period
        {
            get
            { return _period; }
            
            protected set
            {
                if (_period == value)
                    return;
                
                _period = value;

                // While scheduled, a new period resets the controller's timer. Otherwise the value
                // is only stored and used by the next Schedule call.
                if (Handle != null)
                    controller.Reschedule(Handle.Value, _period);
            }
        }

        protected PeriodicUpdater(
            IUpdateController controller,
            INetworkReachability networkReachability)
        {
            this.controller = controller;
            _networkReachability = networkReachability;
            _networkReachability.ReachabilityChanged += OnReachabilityChanged;
        }

        /// <summary>
        /// A null push service is accepted; reconnects are then simply not handled.
        /// </summary>
        protected PeriodicUpdater(
            IUpdateController controller,
            INetworkReachability networkReachability,
            IFayeService fayeService):
            this(controller, networkReachability)
        {
            if (fayeService != null)
            {
                _fayeService = fayeService;
                _fayeService.Reconnected += OnFayeReconnected;
            }
        }

        void OnFayeReconnected()
        {
            if (!_isStarted)
                return;

            // The one-off call waits behind any running call. Its handle is not kept, so
            // StopUpdating does not cancel it.
            controller.ScheduleOnce(CallDelegate);
        }

        void OnReachabilityChanged(bool status)
        {
            if (!_isStarted)
                return;

            // Going offline cancels the schedule but leaves _isStarted set. When the network
            // returns, updating resumes with an immediate call.
            if (status)
                ScheduleUpdateDelegate();
            else
                UnscheduleUpdateDelegate();
        }

        public virtual void StartUpdating(IGameConfiguration game = null, bool startImmediately = true)
        {
            _isStarted = true;

            // Offline start sets only the flag; OnReachabilityChanged creates the schedule later.
            if (!_networkReachability.IsInternetReachable)
                return;

            ScheduleUpdateDelegate(startImmediately);
        }

        void ScheduleUpdateDelegate(bool startImmediately = true)
        {
            // A second schedule request while Handle is set only logs, so one updater never holds
            // two schedules.
            if (Handle == null)
                Handle = controller.Schedule(Period, CallDelegate, startImmediately);
            else
                Log.Info(this, "There is already a periodic update scheduled");
        }

        public virtual void StopUpdating()
        {
            _isStarted = false;

            UnscheduleUpdateDelegate();
        }

        void UnscheduleUpdateDelegate()
        {
            if (Handle == null)
                return;

            controller.Unschedule(Handle.Value);

            // Clearing Handle lets a later ScheduleUpdateDelegate register a fresh schedule.
            Handle = null;
        }

        protected readonly IUpdateController controller;

        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path unsubscribes and stops.
            if (!disposing)
                return;

            _networkReachability.ReachabilityChanged -= OnReachabilityChanged;

            if (_fayeService != null)
                _fayeService.Reconnected -= OnFayeReconnected;

            StopUpdating();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
