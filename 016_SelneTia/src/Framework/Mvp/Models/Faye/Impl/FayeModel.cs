/*
 * Drives the core Faye client and ties it to app pause and resume. StartFaye records that a
 * connection was requested. After that, backgrounding starts a deferred call that fully stops the
 * client after ReinitInterval seconds. Foregrounding cancels that call and restarts the client,
 * either at once or, if it is still connected or connecting, on its next disconnect. The timer
 * field and the two flags are read and written under _mutex.
 */
using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.NewRelic;

namespace SelneTia.Framework.Mvp.Models.Faye.Impl
{
	public class FayeModel : Model, IFayeModel
	{
		private Action _restartFayeOnDisconnectHandler;
		private bool _connectionAttemptInProgress;
		private bool _initialConnectionRequested;
		private SystemDeferredCall _disconnectTimeout;
		private readonly object _mutex = new object();

		public event Action Connected;

		public bool IsConnected
		{
			get;
			private set;
		}

		public IFayeConfiguration FayeConfiguration
		{
			get;
			set;
		}

		private bool ConnectionAttemptInProgress
		{
			get
			{
				lock (_mutex)
				{
					return _connectionAttemptInProgress;
				}
			}
			set
			{
				lock (_mutex)
				{
					_connectionAttemptInProgress = value;
				}
			}
		}

		private bool InitialConnectionRequested
		{
			get
			{
				lock (_mutex)
				{
					return _initialConnectionRequested;
				}
			}
			set
			{
				lock (_mutex)
				{
					_initialConnectionRequested = value;
				}
			}
		}

		private SystemDeferredCall DisconnectTimeout
		{
			get
			{
				lock (_mutex)
				{
					return _disconnectTimeout;
				}
			}
			set
			{
				lock (_mutex)
				{
					_disconnectTimeout = value;
				}
			}
		}

		#region Vitriol overrides
		protected override void Initialize()
		{
			Log.Debug(this, "FAYE: Initialize");
			CoreTechContext.Faye.ConnectedAndSubscribed += OnConnectedAndSubscribed;
			CoreTechContext.Faye.Disconnected += OnDisconnected;
			CoreTechContext.Faye.InternalError += OnInternalError;
			ModelLocator.OnPause += OnPause;
		}

		protected override void Dispose()
		{
			CoreTechContext.Faye.ConnectedAndSubscribed -= OnConnectedAndSubscribed;
			CoreTechContext.Faye.Disconnected -= OnDisconnected;
			CoreTechContext.Faye.InternalError -= OnInternalError;
			ModelLocator.OnPause -= OnPause;
			DisposeDeferredCalls();
		}
		#endregion

		/// <summary>
		/// Unlike StartFaye, this does not set InitialConnectionRequested, so a connection started
		/// only this way gets no pause timeout or resume restart.
		/// </summary>
		public void TryConnectFaye()
		{
			if (!IsConnected)
			{
				CoreTechContext.Faye.StartFaye();
			}
		}

		public void StartFaye()
		{
			Log.Debug(this, "FAYE: StartFaye");
			InitialConnectionRequested = true;
			ConnectionAttemptInProgress = true;
			CoreTechContext.Faye.StartFaye();
		}

		public void StopFaye()
		{
			Log.Debug(this, "FAYE: StopFaye: {0}", DateTime.Now.ToLongTimeString());
			// stop reconnect without auto reconnect
			// full stop because the device has been offline for a while.
			ConnectionAttemptInProgress = false;
			// Dropping any pending restart stops OnDisconnected from reconnecting after this
			// deliberate stop.
			_restartFayeOnDisconnectHandler = null;
			CoreTechContext.Faye.StopFaye(false);
		}

		protected virtual void OnConnectedAndSubscribed()
		{
			Log.Debug(this, "FAYE: OnConnectedAndSubscribed");
			ConnectionAttemptInProgress = false;
			_restartFayeOnDisconnectHandler = null;
			IsConnected = true;

			// If there are any, invoke the connected handler (if any)
			if (Connected != null)
			{
				Connected();
			}
		}

		private void OnDisconnected()
		{
			IsConnected = false;

			// This handler is set by OnApplicationResumed when resume found the client connected
			// or mid-attempt. It runs once and is then cleared.
			if (_restartFayeOnDisconnectHandler != null)
			{
				_restartFayeOnDisconnectHandler();
				_restartFayeOnDisconnectHandler = null;
			}
		}

		private void OnInternalError(Exception exception)
		{
			Get<INewRelicModel>().ReportException(exception.Message, exception.StackTrace);
		}

		private void OnPause(bool paused)
		{
			Log.Debug(this, "FAYE: {0} at: {1}", (!paused) ? "App Foregrounded" : "App Backgrouded", DateTime.Now.ToLongTimeString());
			if(paused)
			{
				OnApplicationSuspended();
			}
			else
			{
				OnApplicationResumed();
			}
		}

		private void OnApplicationSuspended()
		{
			if(InitialConnectionRequested)
			{
				// A second suspend discards the earlier timer, so only one stop is pending at a
				// time.
				if(DisconnectTimeout != null)
				{
					DisposeDeferredCalls();
				}

                // For example, a ReinitInterval of 300 lets the app stay backgrounded for five
                // minutes before the connection is dropped.
                int timeoutSeconds = Get<IApplicationModel>().ReinitInterval.Value;
                Log.Debug(this, "FAYE: Starting Timer, timeoutSeconds: {0}", timeoutSeconds);
				DisconnectTimeout = new SystemDeferredCall(TimeSpan.FromSeconds(timeoutSeconds), OnTimeoutStopFaye, false);
			}
		}
		
		private void OnApplicationResumed()
		{
			if(InitialConnectionRequested)
			{
				DisposeDeferredCalls();

				// The restart happens immediately only when the client is neither connected nor
				// attempting to connect. Otherwise it waits for the next Disconnected event.
				if(!IsConnected && !ConnectionAttemptInProgress)
				{
					StartFaye();
				}
				else
				{
					_restartFayeOnDisconnectHandler = () => StartFaye();
				}
			}
		}

		private void OnTimeoutStopFaye()
		{
			Log.Debug(this, "FAYE: Timer complete, StoppingFaye at: {0}", DateTime.Now.ToLongTimeString());

			// Aborting under the lock means DisposeDeferredCalls then finds the timer aborted and
			// only disposes it.
			lock (_mutex)
			{
				if (_disconnectTimeout != null)
				{
					_disconnectTimeout.Abort();
				}
			}

			DisposeDeferredCalls();
			StopFaye();
		}

		private void DisposeDeferredCalls()
		{
			SystemDeferredCall disconnectTimeout;
			// The field is swapped to null inside the lock and the old timer is aborted and
			// disposed outside it, so two callers never both handle the same timer.
			lock (_mutex)
			{
				disconnectTimeout = _disconnectTimeout;
				_disconnectTimeout = null;
			}

			if (disconnectTimeout != null)
			{
				if(!disconnectTimeout.IsComplete && !disconnectTimeout.IsAborted)
				{
					disconnectTimeout.Abort();
				}

				disconnectTimeout.Dispose();
			}
		}
	}
}
