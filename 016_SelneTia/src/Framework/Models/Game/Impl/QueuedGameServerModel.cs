/*
 * Sends game-server calls (place bet, settle bet, jackpot trigger and jackpot collect) one at a
 * time through a FIFO queue: only the head request is sent, and when its promise succeeds it is
 * dequeued and the next one is sent. A place-bet request is not sent at once but held for a frame
 * timer; if a settle-bet is queued behind it before the timer fires, the two are sent as a single
 * process-spin call instead. The queue and the timer are shared by every entry point, and Reset,
 * which EndGame and Dispose both call, stops the timer, detaches the queued promises' listeners
 * and empties the queue.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Models.Game.ServerQueue;
using SelneTia.Framework.Mvp.Models.Game.Adapters;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Promises.Impl;
using SelneTia.Framework.Utility.Timer;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using Elrorex.Gdk.Payload;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework;
using SelneTia.CyleBex.Infrastructure;
using IJackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.IJackpotsModel;

namespace SelneTia.Framework.Models.Game.Impl
{
    public class QueuedGameServerModel : SelneTia.Framework.Mvp.Model, SelneTia.Framework.Mvp.Models.Game.IGameServerModel
    {
        private string UserId { get { return this.Get<IUserModel>().PlatformAccountId.Value; } }
        /// <summary>
        /// int.Parse throws if the configured game id is not numeric, so any request built with
        /// GameId fails at that point.
        /// </summary>
        private int GameId { get { return int.Parse(this.Get<IGdkModel>().CurrentConfiguration.GameId); } }
        private FrameTimer _placeBetTimer;
        /// <summary>
        /// Number of frames a place-bet waits at the head of the queue for a settle-bet to merge
        /// with before it is sent alone.
        /// </summary>
        private const int FramesToWaitBeforeDoingPlaceBet = 10;
        private readonly Queue<IPendingRequest> _requestQueue = new Queue<IPendingRequest>();

        public QueuedGameServerModel() { }

        public void EndGame()
        {
            Reset();
        }

        public override void Reset()
        {
            if (_placeBetTimer != null)
                _placeBetTimer.Stop();
            // Listeners are removed before clearing because the callbacks attached in ExecuteQueue
            // and in the process-spin path dequeue from this same queue.
            foreach (var request in _requestQueue)
                request.Promise.RemoveAllListeners();
            _requestQueue.Clear();
        }

        protected override void Dispose()
        {
            Reset();
        }

        private IPendingRequest EnqueueRequest(IPendingRequest request)
        {
            _requestQueue.Enqueue(request);

            // A place-bet only arms the timer and returns early, skipping the count switch;
            // PlaceBet requires an empty queue, so this request is always alone at the head.
            if (request is PendingRequest<RoundStartedPayload>)
            {
                _placeBetTimer = new FrameTimer(FramesToWaitBeforeDoingPlaceBet, ExecuteQueue);
                return request;
            }

            // Count 1 means nothing is in flight, so the request is sent at once. Count 2 means
            // the head may be a place-bet still waiting on the timer, which can be merged with
            // this request. At 3 or more the request just waits until ExecuteQueue reaches it.
            switch (_requestQueue.Count)
            {
                case 1:
                    ExecuteQueue();
                    break;
                case 2:
                    TryToCombineRoundStartedAndRoundEndedIntoProcessSpin(request);
                    break;
            }

            return request;
        }

        private void TryToCombineRoundStartedAndRoundEndedIntoProcessSpin(IPendingRequest request)
        {
            // Capture SettleBet stuff
            var roundEnded = request as PendingRequest<RoundEndedPayload>;
            // With two entries, the head is the request queued just before this one.
            var roundStarted = _requestQueue.Peek() as PendingRequest<RoundStartedPayload>;

            // Bail unless we have a pair that can be combined into a ProcessSpin
            if (roundEnded == null || roundStarted == null)
                return;
            if (roundStarted.IsSending) //someone started sending roundstarted
                return; //then there is no point in combining the calls

            // Stopping the timer keeps the place-bet from also being sent on its own.
            if (_placeBetTimer != null)
                _placeBetTimer.Stop();

            // Mark both requests as "sending" so they don't get resent if executing the queue before the requests return
            roundStarted.IsSending = roundEnded.IsSending = true;
            
            // The process-spin promise removes both requests from the head of the queue, resolves the
            // place-bet and settle-bet promises, and then runs any request queued behind them.
            DoProcessSpin(roundStarted,roundEnded) // ProcessSpin takes PlaceBet's place in the queue
                .Then(() =>
                {
                    // The head check skips dequeuing if the queue no longer starts with this pair.
                    // For example, [placeBet, settleBet, collectJackpot] becomes [collectJackpot],
                    // and ExecuteQueue then sends it. On failure, both caller promises receive the
                    // same error.
                    if (_requestQueue.Count >= 2 && _requestQueue.Peek() == roundStarted)
                    {
                        _requestQueue.Dequeue();
                        _requestQueue.Dequeue();
                    }
                    roundStarted.Promise.Dispatch();
                    roundEnded.Promise.Dispatch(); // IMPORTANT: dispatch the SettleBet promise as it will never be dispatched from here.
                    ExecuteQueue();
                })
                .Fail(e => { roundStarted.Promise.ReportFail(e); roundEnded.Promise.ReportFail(e); });
        }

        private void ExecuteQueue()
        {
            // Stopping the timer here means a place-bet is not sent twice when its timer fires
            // after the queue has already been run.
            if (_placeBetTimer != null)
                _placeBetTimer.Stop();

            if (_requestQueue.Count == 0)
                return;

            var currentRequest = _requestQueue.Peek();
            // The guard stops the head from being sent again, whether it is a single request
            // already in flight or a pair marked as sending by the process-spin path.
            if (currentRequest.IsSending)
                return;

            currentRequest.Send();

            // The head is dequeued only when its promise succeeds, and the recursive call then
            // sends the next entry, so requests run strictly in order.
            currentRequest.Promise.Then(() =>
            {
                _requestQueue.Dequeue();

                // Possible we have another request to execute, do it now
                ExecuteQueue();
            });
        }

        #region IGameServerModel

        public IPromise PlaceBet(RoundStartedPayload payload)
        {
            // A round can only start when no request is pending; otherwise the call throws before
            // anything is queued.
            if (_requestQueue.Count != 0)
            {
                throw new GameServerCallOrderException();
            }
            return EnqueueRequest(new PendingRequest<RoundStartedPayload>(payload, DoPlaceBet)).Promise;
        }

        public IPromise<IJackpotsWinData> TriggerJackpot(JackpotTriggeredPayload payload)
        {
            var request = new PendingRequestWithReturnValue<JackpotTriggeredPayload, IJackpotsWinData>(payload, DoTriggerJackpot);
            EnqueueRequest(request);
            // The caller gets the typed promise, which carries the jackpot win data rather than
            // bare completion.
            return request.PromiseWithReturnValue;
        }

        public IPromise CollectJackpot(JackpotReadyForCollectionPayload payload)
        {
            return EnqueueRequest(new PendingRequest<JackpotReadyForCollectionPayload>(payload, DoCollectJackpot)).Promise;
        }


        public IPromise SettleBet(RoundEndedPayload payload)
        {
            return EnqueueRequest(new PendingRequest<RoundEndedPayload>(payload, DoSettleBet)).Promise;
        }

        private IPromise DoPlaceBet(PendingRequest<RoundStartedPayload> request)
        {
            Log.Info(this, "DoPlaceBet");
            var whileStarted = request.Payload;
            // The payload is adapted with the current user and game ids, and the typed Atlas
            // promise is wrapped so it can be queued as an untyped IPromise.
            var placeBetRequest = BetAdapter.AdaptPlaceBet(whileStarted, UserId, GameId);
            return new PromiseWrapper<IBetPlacedData>(CoreTechContext.Atlas.PlaceBet(placeBetRequest));
        }


        private IPromise<IJackpotsWinData> DoTriggerJackpot(PendingRequestWithReturnValue<JackpotTriggeredPayload, IJackpotsWinData> request)
        {
            Log.Info(this, "DoTriggerJackpot");
            var jacktpotTriggered = request.Payload;

            // Session-level fields come from CoreTechContext, and the round-specific fields are
            // copied from the trigger payload.
            var jackpotsWinRequest = new JackpotsWinRequest()
            {
                UserId = UserId,
                GameId = GameId,
                ApiToken = CoreTechContext.Atlas.ApiToken,
                Client = CoreTechContext.App.Platform.AsString(),
                Version = CoreTechContext.Atlas.Version,

                SessionId = jacktpotTriggered.SessionId,
                GameSignature = jacktpotTriggered.Signature,
                TierPosition = jacktpotTriggered.Level,
                Token = jacktpotTriggered.Token,
                Wager = jacktpotTriggered.Wager,
                BonusWin = jacktpotTriggered.Bonus,
                WinMultiplier = jacktpotTriggered.Multiplier
            };

            return CoreTechContext.Atlas.JackpotsWinCall(jackpotsWinRequest);

        }

        private IPromise DoCollectJackpot(PendingRequest<JackpotReadyForCollectionPayload> request)
        {
            Log.Info(this, "DoCollectJackpot");
            // The payload is not used; collection is handled entirely by the jackpots model.
            return this.Get<IJackpotsModel>().CollectAndConsumeJackpotWins<IInGameProgressiveJackpotWin>();
        }

        private IPromise DoSettleBet(PendingRequest<RoundEndedPayload> request)
        {
            Log.Info(this, "DoSettleBet");
            var roundEnded = request.Payload;
            var settleBetRequest = BetAdapter.AdaptSettleBet(roundEnded, UserId, GameId);

            return new PromiseWrapper<IBetSettledData>(CoreTechContext.Atlas.SettleBet(settleBetRequest));
        }

        private IPromise DoProcessSpin(PendingRequest<RoundStartedPayload> roundStarted, PendingRequest<RoundEndedPayload> roundEnded)
        {
            Log.Info(this, "DoProcessSpin");
            // The round-ended payload is passed before the round-started payload, which is the
            // reverse of this method's own parameter order.
            var processSpinRequest = BetAdapter.AdaptProcessSpin(roundEnded.Payload,roundStarted.Payload, UserId, GameId);

            return new PromiseWrapper<IProcessedSpinData>(CoreTechContext.Atlas.ProcessSpin(processSpinRequest));
        }
        #endregion



    }
}
