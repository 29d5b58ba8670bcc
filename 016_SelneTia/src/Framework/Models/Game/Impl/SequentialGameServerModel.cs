/*
 * Serialises the game's bet and jackpot calls to the server so that only one call is in flight at
 * a time. Each public call wraps its payload in a GdkGameEvent that has a send callback, queues it
 * and runs ProcessGdkGameEvents. The queue also runs again when any queued event's promise
 * succeeds or fails. A lone PlaceBet is held back: if the next event is a SettleBet, the pair goes
 * out together as one ProcessSpin call, and otherwise the head event is sent alone.
 * _inFlightGdkGameEventPromise is the shared state that blocks further sends while it is pending,
 * and PlaceBet may only be called while the queue is empty.
 */
using Elrorex.Gdk.Payload;
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Models.Game.ServerQueue;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Promises.Impl;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.Framework.Models.Game.Impl;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Adapters;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Promises.Impl;

namespace Framework.Models.Game.Impl
{
    public class SequentialGameServerModel : SelneTia.Framework.Mvp.Model, IGameServerModel
    {
        /// <summary>
        /// Promise of the call most recently sent; while its State is Pending nothing else is
        /// dequeued. Reset leaves it as it is.
        /// </summary>
        private IBasePromise _inFlightGdkGameEventPromise;
        /// <summary>
        /// Holds events waiting to be sent; an event is dequeued at the moment it is sent, so the
        /// event in flight is no longer in here.
        /// </summary>
        private readonly Queue<IGdkGameEvent> _gdkGameEventsQueue = new Queue<IGdkGameEvent>();

        private string UserId => Get<IUserModel>().PlatformAccountId.Value;

        /// <summary>
        /// Read and parsed on every access from the current configuration; int.Parse throws if the
        /// stored id is not a whole number.
        /// </summary>
        private int GameId => int.Parse(Get<SelneTia.Framework.Mvp.Models.Game.IGdkModel>().CurrentConfiguration.GameId);

        private void LogQueueContents() => Log.Debug(this, "GDKEventQ: Pending GDK Events (Count: {0}, Events: {1})", 
            _gdkGameEventsQueue.Count,
            _gdkGameEventsQueue.Count <= 0 ? "Empty" : string.Join(", ", _gdkGameEventsQueue.Select(i => i.GdkGameEventType.ToString()).ToArray())
        );

        /// <summary>
        /// The promise handlers are attached before the queue is run below, so they are in place
        /// even if the event is sent during that run.
        /// </summary>
        private void EnqueueAndProcessGdkGameEvents(IGdkGameEvent gdkGameEvent)
        {
            Log.Debug(this, "GDKEventQ: Enqueuing a new {0} GDK Game Event.", gdkGameEvent.GdkGameEventType);
            _gdkGameEventsQueue.Enqueue(gdkGameEvent);
            LogQueueContents();

            // The queue is re-run from here whether the event succeeds or fails.
            gdkGameEvent.Promise.Then(() =>
            {
                Log.Debug(this, "GDKEventQ: Completed the {0} GDK Event.", gdkGameEvent.GdkGameEventType);
                LogQueueContents();
                ProcessGdkGameEvents();
            }).Fail(_ =>
            {
                Log.Debug(this, "GDKEventQ: Failed the {0} GDK Event.", gdkGameEvent.GdkGameEventType);
                LogQueueContents();
                ProcessGdkGameEvents();
            });

            // Sends at once when nothing is in flight; events that arrive while another call is
            // pending are picked up later by the handlers above.
            ProcessGdkGameEvents();
        }

        private void ProcessGdkGameEvents()
        {
            // A sent event blocks the queue only while its promise is Pending; once it is resolved
            // or failed, the next event may go.
            if (_inFlightGdkGameEventPromise != null && _inFlightGdkGameEventPromise.State == BasePromise.PromiseState.Pending)
            {
                Log.Debug(this, "GDKEventQ: GDK Event in flight to server, no need to process queue at this time.");
                return;
            }

            if (_gdkGameEventsQueue.Count == 0)
            {
                Log.Debug(this, "GDKEventQ: Checking for GDKEvents... No Events at this time.");
                return;
            }

            // Example: PlaceBet on an empty queue gives a count of 1, so nothing is sent until
            // SettleBet arrives and the count becomes 2.
            if (_gdkGameEventsQueue.Count == 1 && _gdkGameEventsQueue.Peek().GdkGameEventType == GdkGameEventType.PlaceBet)
            {
                Log.Debug(this, "GDKEventQ: Queue contains a single PlaceBet, waiting to see if the next event is a SettleBet...");
                return;
            }

            // Only the exact pair PlaceBet then SettleBet is combined. With PlaceBet then
            // JackpotTriggered, PlaceBet goes out alone through DoNextGdkEvent, and
            // JackpotTriggered follows once PlaceBet's promise settles.
            if (_gdkGameEventsQueue.Count == 2 && _gdkGameEventsQueue.Peek().GdkGameEventType == GdkGameEventType.PlaceBet && _gdkGameEventsQueue.ElementAt(1).GdkGameEventType == GdkGameEventType.SettleBet)
            {
                DoProcessSpin();
            }
            else
            {
                DoNextGdkEvent();
            }
        }

        private void DoNextGdkEvent()
        {
            var thisGdkEvent = _gdkGameEventsQueue.Dequeue();
            Log.Debug(this, "GDKEventQ: Sending the {0} GDK Event to the server.", thisGdkEvent.GdkGameEventType);
            // The event's own Promise is marked as in flight, so its Then or Fail handler from
            // EnqueueAndProcessGdkGameEvents both unblocks the queue and starts the next send.
            _inFlightGdkGameEventPromise = thisGdkEvent.Promise;
            thisGdkEvent.SendEventToServer();
        }

        private void DoProcessSpin()
        {
            Log.Debug(this, "GDKEventQ: Combining PlaceBet and SettleBet into ProcessSpin.");
            // Both events leave the queue before the call is made; the casts recover the typed
            // payloads that the combined request needs.
            var thisGdkRoundStartedEvent = _gdkGameEventsQueue.Dequeue() as GdkGameEvent<RoundStartedPayload>;
            var thisGdkRoundEndedEvent = _gdkGameEventsQueue.Dequeue() as GdkGameEvent<RoundEndedPayload>;

            if (thisGdkRoundStartedEvent != null && thisGdkRoundEndedEvent != null)
            {
                // The outcome of the combined call is passed on to both original promises. Callers
                // of PlaceBet and SettleBet each see the spin result, and those promises in turn
                // fire their queue handlers.
                _inFlightGdkGameEventPromise = DoProcessSpin(thisGdkRoundStartedEvent, thisGdkRoundEndedEvent)
                    .Then(() =>
                    {
                        // Anything queued while the spin call was in flight is sent on from here.
                        if (_gdkGameEventsQueue.Any())
                        {
                            Log.Warn(this, "GDKEventQ: Queue still contains events after a ProcessSpin combine, the following events will be sent next...");
                            LogQueueContents();
                            // Cleared first so that the pending check in ProcessGdkGameEvents
                            // cannot hold back the events that are waiting.
                            _inFlightGdkGameEventPromise = null;
                            ProcessGdkGameEvents();
                        }
                        Log.Debug(this, "GDKEventQ: Done processing the ProcessSpin GDK Event.");
                    })
                    .Then(thisGdkRoundStartedEvent.Promise.Dispatch)
                    .Then(thisGdkRoundEndedEvent.Promise.Dispatch)
                    .Fail(thisGdkRoundStartedEvent.Promise.ReportFail)
                    .Fail(thisGdkRoundEndedEvent.Promise.ReportFail);
            }
        }

        /// <summary>
        /// Turns the round-start payload into a place-bet request and returns the typed server
        /// promise as a plain IPromise, the shape GdkGameEvent&lt;T&gt; expects from its callback.
        /// </summary>
        private IPromise DoPlaceBet(GdkGameEvent<RoundStartedPayload> gdkGameEvent)
        {
            var request = BetAdapter.AdaptPlaceBet(gdkGameEvent.Payload, UserId, GameId);
            return new PromiseWrapper<IBetPlacedData>(CoreTechContext.Atlas.PlaceBet(request));
        }

        /// <summary>
        /// Same pattern as DoPlaceBet, applied to the round-end payload.
        /// </summary>
        private IPromise DoSettleBet(GdkGameEvent<RoundEndedPayload> gdkGameEvent)
        {
            var request = BetAdapter.AdaptSettleBet(gdkGameEvent.Payload, UserId, GameId);
            return new PromiseWrapper<IBetSettledData>(CoreTechContext.Atlas.SettleBet(request));
        }
            
        /// <summary>
        /// Builds the request from the payload plus the current user, game and Atlas token and
        /// version. The typed promise is returned so that GdkGameEvent&lt;T,TResult&gt; can hand
        /// the win data to the caller of TriggerJackpot.
        /// </summary>
        private IPromise<IJackpotsWinData> DoTriggerJackpot(GdkGameEvent<JackpotTriggeredPayload, IJackpotsWinData> gdkGameEvent)
        {
            var request = new JackpotsWinRequest
            {
                UserId = UserId,
                GameId = GameId,
                ApiToken = CoreTechContext.Atlas.ApiToken,
                Version = CoreTechContext.Atlas.Version,
                SessionId = gdkGameEvent.Payload.SessionId,
                GameSignature = gdkGameEvent.Payload.Signature,
                TierPosition = gdkGameEvent.Payload.Level,
                Token = gdkGameEvent.Payload.Token,
                Wager = gdkGameEvent.Payload.Wager,
                BonusWin = gdkGameEvent.Payload.Bonus,
                WinMultiplier = gdkGameEvent.Payload.Multiplier.HasValue
                    ? (int?)gdkGameEvent.Payload.Multiplier.Value
                    : null
            };
            return CoreTechContext.Atlas.JackpotsWinCall(request);
        }

        private IPromise DoCollectAndConsumeJackpot(GdkGameEvent<JackpotReadyForCollectionPayload> gdkGameEvent)
        {
            Log.Debug(this, "GDKEventQ: Collecting and Consuming Jackpot ID: {0}, GDK Token: {1}",
                gdkGameEvent.Payload.WinId,
                gdkGameEvent.Payload.Token);

            // The win must already be in the local UserWins list; it is looked up by id so that it
            // can be consumed after the server confirms the collection.
            var win = CoreTechContext.Jackpots.UserWins.GetJackpotWins<IInGameProgressiveJackpotWin>()
                .FirstOrDefault(i => i.Id == gdkGameEvent.Payload.WinId);
            var jackpotCollectedPromise = new Promise();
        
            // A missing win fails the returned promise at once with no server call; the queue then
            // moves on through the event's Fail handler.
            if (win == null)
            {
                var error = string.Format("GDKEventQ: Collecting and Consuming Jackpot ID: {0}, GDK Token: {1} failed. Not present in the CoreTech UserWins queue",
                    gdkGameEvent.Payload.WinId,
                    gdkGameEvent.Payload.Token);
                Log.Debug(this, error);
                jackpotCollectedPromise.ReportFail(new Exception(error));
                return jackpotCollectedPromise;
            }

            // The win is consumed locally only after the server collect succeeds, and only then is
            // the returned promise resolved. A server failure goes to the returned promise and
            // leaves the win in UserWins.
            CoreTechContext.Atlas.CollectJackpotWin(gdkGameEvent.Payload.WinId)
                .Then(_ =>
                {
                    CoreTechContext.Jackpots.UserWins.ConsumeWin(win);
                })
                .Then(_ =>
                {
                    jackpotCollectedPromise.Dispatch();
                })
                .Fail(jackpotCollectedPromise.ReportFail);

            return jackpotCollectedPromise;
        }
                            
        /// <summary>
        /// The adapter takes the round-end payload first and the round-start payload second.
        /// </summary>
        private IPromise DoProcessSpin(GdkGameEvent<RoundStartedPayload> gdkRoundStartedEvent, GdkGameEvent<RoundEndedPayload> gdkRoundEndedEvent)
        {
            var request = BetAdapter.AdaptProcessSpin(
                gdkRoundEndedEvent.Payload,
                gdkRoundStartedEvent.Payload,
                UserId, GameId);
            return new PromiseWrapper<IProcessedSpinData>(CoreTechContext.Atlas.ProcessSpin(request));
        }

        /// <summary>
        /// Removes the listeners from the promises of waiting events so that they no longer re-run
        /// the queue, then empties the queue; the promise of the event in flight keeps its
        /// listeners.
        /// </summary>
        public override void Reset()
        {
            Log.Debug(this, "GDKEventQ: Reset called, clearing the queue.");
            foreach (var gdkEvent in _gdkGameEventsQueue)
            {
                gdkEvent.Promise.RemoveAllListeners();
            }
            _gdkGameEventsQueue.Clear();
        }

        protected override void Dispose()
        {
            Reset();
        }

        public void EndGame()
        {
            Reset();
        }

        /// <summary>
        /// Starting a round requires an empty queue, so a PlaceBet made while earlier events are
        /// still waiting throws GameServerCallOrderException. An event that has already been sent
        /// is off the queue and does not block this.
        /// </summary>
        public IPromise PlaceBet(RoundStartedPayload payload)
        {
            if (_gdkGameEventsQueue.Count != 0)
            {
                throw new GameServerCallOrderException();
            }

            var gdkGameEvent = new GdkGameEvent<RoundStartedPayload>(GdkGameEventType.PlaceBet, payload, DoPlaceBet);
            EnqueueAndProcessGdkGameEvents(gdkGameEvent);
            return gdkGameEvent.Promise;
        }

        public IPromise SettleBet(RoundEndedPayload payload)
        {
            var gdkGameEvent = new GdkGameEvent<RoundEndedPayload>(GdkGameEventType.SettleBet, payload, DoSettleBet);
            EnqueueAndProcessGdkGameEvents(gdkGameEvent);
            return gdkGameEvent.Promise;
        }

        public IPromise<IJackpotsWinData> TriggerJackpot(JackpotTriggeredPayload payload)
        {
            var gdkGameEvent = new GdkGameEvent<JackpotTriggeredPayload, IJackpotsWinData>(GdkGameEventType.JackpotTriggered, payload, DoTriggerJackpot);
            EnqueueAndProcessGdkGameEvents(gdkGameEvent);
            // Callers get the typed Result, which carries the win data, rather than the untyped
            // Promise that the queue listens to.
            return gdkGameEvent.Result;
        }
            
        public IPromise CollectJackpot(JackpotReadyForCollectionPayload payload)
        {
            var gdkGameEvent = new GdkGameEvent<JackpotReadyForCollectionPayload>(GdkGameEventType.JackpotCollected, payload, DoCollectAndConsumeJackpot);
            EnqueueAndProcessGdkGameEvents(gdkGameEvent);
            return gdkGameEvent.Promise;
        }
    }
}
