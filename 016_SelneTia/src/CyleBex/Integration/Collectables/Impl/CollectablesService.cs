/*
 * Keeps a collectables model in step with server data and exposes that model's state, queries and
 * events to callers. The constructor registers a parser for the "box_triggered" push and
 * subscribes router handlers, each of which passes its message to Model.Update or resets the
 * model. Request methods call the collectables API, update the model on success and complete the
 * promise they returned; their failures go through HandleCollectablesApiException, which turns
 * error codes 701 and 702 into a model reset plus a specific exception. Two fields track in-flight
 * work: one lets callers share a single reward refresh, the other allows only one box opening at a
 * time, completed when the model raises BoxOpened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeTitans.JSon;
using SelneTia.CyleBex.Collectables.Api;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Collectables.Model.Impl;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Extensions;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Collectables;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Infrastructure.Rest;
using ISeason = SelneTia.CyleBex.Domains.Collectables.ISeason;

namespace SelneTia.CyleBex.Integration.Collectables.Impl
{
    internal class CollectablesService : BaseService<ICollectablesWriter>, ICollectablesService
    {
        private readonly IApplicationContext _applicationContext;
        private readonly ICollectablesApi _collectablesApi;
        private readonly ICoreTechContext _coreTechContext;

        /// <summary>
        /// Non-null only while an uncollected-rewards game update is in flight; Finally clears it
        /// so the next call starts a fresh request.
        /// </summary>
        private IPromise _refreshRewardPromise;
        /// <summary>
        /// Last non-empty game account id seen, used by OnUserData to tell a new account from a
        /// repeat of the current one.
        /// </summary>
        private string _currentGameAccount;
        /// <summary>
        /// Set by OpenBox and cleared by OnOpenBoxFailed or OnBoxOpened, always before the promise
        /// is completed.
        /// </summary>
        private IPromise<IOpenedBox> _pendingOpeningBoxRequest;

        public CollectablesService(IApplicationContext applicationContext, ICollectablesWriter model, ICoreTechContext coreTechContext, ICollectablesApi api)
            : base(model, coreTechContext.Atlas, coreTechContext.Router)
        {
            _applicationContext = applicationContext;
            _collectablesApi = api;
            _coreTechContext = coreTechContext;
            // Parsers and subscribers are registered during construction, so messages routed after
            // that point reach the model.
            RegisterFayeParsers();
            AddSubscribers();
        }

        public ISeason Season => Model.Season;
        public IEnumerable<IAlbum> Albums => Model.Albums;
        public IEnumerable<IReward> OrphanedRewards => Model.OrphanedRewards;

        /// <summary>
        /// These events forward subscriptions straight to the model's events, so adding or removing
        /// a handler here adds or removes it on the model.
        /// </summary>
        public event Action<IEnumerable<IAlbum>> AlbumsRemoved
        {
            add { Model.AlbumsRemoved += value; }
            remove { Model.AlbumsRemoved -= value; }
        }

        public event Action<IEnumerable<IAlbum>> AlbumsAdded
        {
            add { Model.AlbumsAdded += value; }
            remove { Model.AlbumsAdded -= value; }
        }

        public event Action Reset
        {
            add { Model.Reset += value; }
            remove { Model.Reset -= value; }
        }

        public event Action Updated
        {
            add { Model.Updated += value; }
            remove { Model.Updated -= value; }
        }
        
        public event Action<IEnumerable<IBoxTier>> BoxesTiersAdded
        {
            add { Model.BoxTiersAdded += value; }
            remove { Model.BoxTiersAdded -= value; }
        }

        private void RegisterFayeParsers()
        {
            _coreTechContext.Faye.RegisterEventParser<IBoxDeliveryFayePush>("box_triggered", jsonObject =>
            {
                var parsed = new BoxDeliveryFayePush();
                parsed.Read(jsonObject);
                return parsed;
            });
        }

        private void AddSubscribers()
        {
            Subscribe<IInitData>(OnInitData);
            Subscribe<IPlayer>(OnUserData);
            Subscribe<IEnumerable<IUncollectedReward>>(OnUncollectedRewardsReceived);

            Subscribe<IItemsStatusResponse>(OnItemsStatusUpdate);
            Subscribe<ICollectablesResponse>(OnCollectablesData);
            Subscribe<IBoxDeliveryFayePush>(OnBoxDeliveryFayePush);
            Subscribe<IBoxesResponse>(OnBoxesUpdateData);
            Subscribe<IAlbumStatusesUpdate>(OnAlbumStatusesUpdate);
            Subscribe<ITradeResultResponse>(OnTradeResultUpdate);

            // BoxOpened is what completes a pending OpenBox promise, because the API response in
            // OpenBox goes only to Model.Update.
            Model.BoxOpened += OnBoxOpened;
            Model.UnrecognisedBoxTierIdEncountered += OnUnrecognisedBoxTierIdEncountered;
            // Completing an album or set triggers an uncollected-rewards refresh; the rewards
            // passed with the event are ignored.
            Model.AlbumOrSetCompleted += rewards => RefreshUncollectedRewards();

            // Runs after the base subscriptions so subclasses can add their own.
            AddSubscribers_Internal();
        }

        protected virtual void AddSubscribers_Internal()
        {
        }

        protected void Subscribe<T>(Action<T> callback)
        {
            Router.Subscribe(callback);
        }

        public IPromise CollectReward(IReward reward)
        {
            return CollectRewards(new[] {reward});
        }

        public IPromise CollectRewards(IEnumerable<IReward> rewards)
        {
            var outcome = new Promise();
            // Looks up each reward's uncollected entry and keeps only ids that exist. For example,
            // three rewards where one has no entry and one has a null id give a one-element list;
            // an empty list is still sent.
            var uncollectedIds = rewards.Select(r => Model.GetUncollectedReward(r)).Where(r => r != null && r.UncollectedRewardId.HasValue).Select(r => r.UncollectedRewardId.Value).ToList();

            this.Atlas.CollectRewards(uncollectedIds)
                .Then<IRewardsCollectedData>(data =>
                {
                    // The model gets the whole input sequence, including rewards that contributed
                    // no id, and the sequence is enumerated a second time here.
                    Model.Collect(rewards);
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);

            return outcome;
        }
        
        public IPromise RefreshUncollectedRewards()
        {
            // Callers arriving while a refresh is running get the same promise, so only one
            // request is made.
            if (_refreshRewardPromise != null)
            {
                return _refreshRewardPromise;
            }

            _refreshRewardPromise = new Promise();

            Atlas
                .GameUpdateCall(new GameUpdateRequest {UncollectedRewards = true})
                .Then<IGameUpdate>(data => _refreshRewardPromise.Dispatch())
                .Fail(_refreshRewardPromise.ReportFail)
                .Finally(() => _refreshRewardPromise = null);

            return _refreshRewardPromise;
        }

        private void OnInitData(IInitData initData)
        {
            // The API host comes from init data, so requests sent before this message use whatever
            // host was already set.
            _collectablesApi.Host = initData.Settings.BaseUrl;
        }

        private void OnUserData(IPlayer user)
        {
            // The model is reset for the first non-empty account id and whenever the id changes.
            // For example, with no account recorded, "A" resets and is stored; a second "A"
            // returns early; a null player or an empty id is ignored and keeps "A".
            var sameUser = user != null && !string.IsNullOrEmpty(_currentGameAccount) && _currentGameAccount == user.GameAccountId;
            if (user == null || string.IsNullOrEmpty(user.GameAccountId) || sameUser)
            {
                return;
            }

            _currentGameAccount = user.GameAccountId;
            Model.DoReset();
        }

        private void OnCollectablesData(ICollectablesResponse collectablesData)
        {
            Model.Update(collectablesData);
        }

        private void OnUncollectedRewardsReceived(IEnumerable<IUncollectedReward> rewards)
        {
            Model.Update(rewards);
        }

        private void OnItemsStatusUpdate(IItemsStatusResponse itemsStatusUpdate)
        {
            Model.Update(itemsStatusUpdate);
        }

        private void OnBoxesUpdateData(IBoxesResponse boxesUpdate)
        {
            Model.Update(boxesUpdate);
        }

        private void OnAlbumStatusesUpdate(IAlbumStatusesUpdate albumStatusesUpdate)
        {
            Model.Update(albumStatusesUpdate);
        }

        private void OnTradeResultUpdate(ITradeResultResponse tradeResultUpdate)
        {
            Model.Update(tradeResultUpdate);
        }
        
        private void OnBoxDeliveryFayePush(IBoxDeliveryFayePush boxDeliveryPush)
        {
            Model.Update(boxDeliveryPush);
        }

        public bool IsCollected(IReward reward)
        {
            return Model.IsCollected(reward);
        }

        public bool IsAvailableToCollect(IReward reward)
        {
            return Model.IsAvailableToCollect(reward);
        }

        public bool IsReceived(IReward reward)
        {
            return Model.IsReceived(reward);
        }

        public IUncollectedReward GetUncollectedReward(IReward reward)
        {
            return Model.GetUncollectedReward(reward);
        }

        public IEnumerable<IReward> UncollectedRewards => Model.UncollectedRewards;
        public IEnumerable<IReward> CollectedRewards => Model.CollectedRewards;
        public IEnumerable<IReward> UnlockedRewards => Model.UnlockedRewards;

        public event Action<IEnumerable<IReward>> RewardsUnlocked
        {
            add { Model.RewardsUnlocked += value; }
            remove { Model.RewardsUnlocked -= value; }
        }

        public event Action RewardsUpdated
        {
            add { Model.RewardsUpdated += value; }
            remove { Model.RewardsUpdated -= value; }
        }

        public IPromise GetCollectables()
        {
            var outcome = new Promise();

            // Uses the application context token, while the other API calls here use
            // Atlas.ApiToken.
            _collectablesApi.GetCollectables(_applicationContext.ApiToken)
                .Then<ICollectablesResponse>(data =>
                {
                    Model.Update(data);
                    // The reward refresh is started without waiting, so the outcome is dispatched
                    // whatever the refresh does.
                    RefreshUncollectedRewards();
                    outcome.Dispatch();
                })
                .Fail<Exception>(exception => { HandleCollectablesApiException(exception, outcome); });

            return outcome;
        }

        public IPromise GetBoxes(int albumId)
        {
            var outcome = new Promise();

            _collectablesApi.GetBoxes(Atlas.ApiToken, albumId)
                .Then<IBoxesResponse>(boxData =>
                {
                    Model.Update(boxData);
                    outcome.Dispatch();
                })
                .Fail<Exception>(exception => { HandleCollectablesApiException(exception, outcome); });

            return outcome;
        }

        public IPromise<IOpenedBox> OpenBox(int albumId, int tierId)
        {
            IPromise<IOpenedBox> outcome = null;

            //If we currently have a pending box opening request we need to wait for the response (OnBoxOpened callback will be fired)
            //If the request fails we need to prematurely fail the promise we have already returned
            if (_pendingOpeningBoxRequest != null)
            {
                // A second call gets a new promise that has already failed, and the first caller's
                // promise stays pending.
                outcome = new Promise<IOpenedBox>();
                outcome.ReportFail(new Exception("Open box request already in progress. Wait for previous request to fail/complete"));
            }
            else
            {
                _pendingOpeningBoxRequest = new Promise<IOpenedBox>();
                outcome = _pendingOpeningBoxRequest;

                // Success only updates the model; the pending promise completes later in
                // OnBoxOpened, and until then further calls fail at once.
                _collectablesApi.OpenBox(Atlas.ApiToken, albumId, tierId)
                    .Then<IOpenedBoxResponse>(Model.Update)
                    .Fail<Exception>(OnOpenBoxFailed);
            }

            return outcome;
        }

        private void OnOpenBoxFailed(Exception exception)
        {
            // The field is cleared before the promise fails, so a failure handler can start a new
            // opening.
            var pendingRequest = _pendingOpeningBoxRequest;
            _pendingOpeningBoxRequest = null;
            HandleCollectablesApiException(exception, pendingRequest);
        }

        private void OnBoxOpened(IOpenedBox openBoxResult)
        {
            // A BoxOpened raised with no pending request is ignored.
            if (_pendingOpeningBoxRequest != null)
            {
                var pendingRequest = _pendingOpeningBoxRequest;
                _pendingOpeningBoxRequest = null; //NB: care must be taken to ensure this variable is reset prior to the promise being dispatch, incase a new Open Request is made within the handler
                pendingRequest.Dispatch(openBoxResult);
            }
        }

        private void OnUnrecognisedBoxTierIdEncountered(int albumId, int boxTierId)
        {
            // A tier id the model does not know leads to a refetch of that album's boxes followed
            // by a check; the outcome is only logged, with no retry.
            GetBoxes(albumId)
                .Then(() => { CheckBoxTierDefinitionExists(albumId, boxTierId); })
                .Fail(OnFailedToGetBoxes);
        }

        private void OnFailedToGetBoxes(Exception obj)
        {
            Log.Error(this, "Failed To Get Boxes > What to do now? Retry strategy or other?? TBD");
        }

        private void CheckBoxTierDefinitionExists(int albumId, int boxTierId)
        {
            // Reads the albums again after the refresh so the new tier definitions are used.
            var album = Albums.FirstOrDefault(album1 => album1.Id == albumId);
            if (album == null)
            {
                Log.Error(this, "Unrecognised albumConfiguration id: {0}", albumId);
                return;
            }

            var boxTier = album.BoxTiers.FirstOrDefault(boxTier1 => boxTier1.Id == boxTierId);
            if (boxTier == null)
            {
                Log.Error(this, "Failed to find BoxTierConfiguration with id: {0} in albumConfiguration: {1} after performing refresh! Server should have provided this BoxTierConfiguration definition!", boxTierId, albumId);
                return;
            }

            Log.Info(this, "BoxTierConfiguration definition with id: {0} in albumConfiguration {1} now exists!", boxTierId, albumId);
        }

        public virtual IPromise<IItemsStatusResponse> UpdateItems(int albumId, IEnumerable<int> itemIds)
        {
            var outcome = new Promise<IItemsStatusResponse>();

            // Unlike the other requests, this one also resolves its promise with the response
            // data.
            _collectablesApi.UpdateItems(Atlas.ApiToken, albumId, itemIds)
                .Then<IItemsStatusResponse>(data =>
                {
                    Model.Update(data);
                    outcome.Dispatch(data);
                })
                .Fail<Exception>(exception => { HandleCollectablesApiException(exception, outcome); });

            return outcome;
        }

        public IPromise<ITradeResultResponse> Trade(int albumId)
        {
            var outcome = new Promise<ITradeResultResponse>();

            // Checks run locally before any request: the album must be known, not ended, and have
            // a duplicates balance at least MinTradePrice. With balance 40 and price 50 the trade
            // fails without a request; with 50 and 50 it goes ahead.
            var album = Albums.FirstOrDefault(album1 => album1.Id == albumId);
            if (album == null)
            {
                outcome.ReportFail(new Exception($"Unrecognised albumConfiguration id: {albumId.ToString()}"));
                return outcome;
            }

            if (album.Lifecycle.State == Domains.Collectables.State.Ended)
            {
                outcome.ReportFail(new Exception("This albumConfiguration has ended. Trading no longer possible"));
                return outcome;
            }

            long balance = album.DuplicatesBalance;
            if (album.MinTradePrice > balance)
            {
                var ex = new Exception($"Insufficient balance for trade. User has {balance} but min box trade value is {album.MinTradePrice}");
                outcome.ReportFail(ex);
            }
            else
            {
                _collectablesApi.Trade(Atlas.ApiToken, albumId)
                    .Then<ITradeResultResponse>(response =>
                    {
                        // The user is published before the response; the response reaches the
                        // model only through the router's OnTradeResultUpdate subscription, not by
                        // a direct update here.
                        if (response.User != null)
                        {
                            Router.Publish(response.User);
                        }

                        Router.Publish(response);
                        outcome.Dispatch(response);
                    })
                    .Fail<Exception>(exception => { HandleCollectablesApiException(exception, outcome); });
            }


            return outcome;
        }

        /// <summary>
        /// Enumerating the service enumerates the model's albums.
        /// </summary>
        public IEnumerator<IAlbum> GetEnumerator()
        {
            return Model.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Model.GetEnumerator();
        }

        private void HandleCollectablesApiException(Exception exception, IBasePromise promiseToFail)
        {
            // Only ApiException<ErrorModel> is inspected; any other exception reaches the promise
            // unchanged. Codes 701 and 702 reset the model and wrap the error, while other codes
            // are only logged.
            var restException = exception as ApiException<ErrorModel>;
            if (restException != null)
            {
                var errorModel = restException.ErrorContent;
                switch (errorModel.Code)
                {
                    case 701:
                        Model.DoReset();
                        exception = new FeatureDisabledException(restException);
                        break;
                    case 702:
                        Model.DoReset();
                        exception = new NoActiveSeasonException(restException);
                        break;
                }

                Log.Warn(this, "Collectables Error received. Code: {0}, Message: {1}", errorModel.Code, errorModel.Message);
            }

            promiseToFail.ReportFail(exception);
        }
    }
}
