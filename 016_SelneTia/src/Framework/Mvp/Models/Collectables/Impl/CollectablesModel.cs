/*
 * Keeps a local, id-keyed cache of the current collectables season, taken from a service created
 * on first use, and works out whether the feature is open to the user. Initialize subscribes to
 * the service's events and to pushes from the data router, and Dispose removes those
 * subscriptions. When the season changes, the albums, sets, items and box tiers are rebuilt into
 * maps, followed by the item-to-set and set-to-album lookups. Request methods forward calls to the
 * service through promises whose failure handler marks an API failure. That failure mark feeds
 * both the accessibility flag and the later asset-cache cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Integration.Collectables;
using SelneTia.CyleBex.Integration.Collectables.Impl;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;
using Tuple = SelneTia.CyleBex.Core.Types.Tuple;
using ISeason = SelneTia.CyleBex.Domains.Collectables.ISeason;

namespace SelneTia.Framework.Mvp.Models.Collectables.Impl
{
	public class CollectablesModel : Model, ICollectablesModel
	{
		private ICollectablesService _collectablesService;
		/// <summary>
		/// Maps an item id to the id of its parent set. It is null until CreateLookupMaps runs and
		/// becomes null again after ResetSeasonAndAlbumData.
		/// </summary>
		private IDictionary<int, int> _itemToSetMap;
		private IDictionary<int, int> _setToAlbumMap;

		/// <summary>
		/// Box tiers keyed by id, filled both from season albums and from BoxesTiersAdded. A tier
		/// with an id already stored replaces the earlier entry.
		/// </summary>
		private readonly IDictionary<int, IBoxTier> _boxTiers = new Dictionary<int, IBoxTier>();

		private readonly MutableBindableProperty<bool> _isFeatureEnabledForUser = new MutableBindableProperty<bool>();
		/// <summary>
		/// Protected so that subclasses overriding EvaluateIsFeatureAccessible can write the result
		/// themselves.
		/// </summary>
		protected readonly MutableBindableProperty<bool> IsFeatureAccessibleForUser = new MutableBindableProperty<bool>();

		public event Action<IBoxDeliveryFayePush> BoxDelivered;

		private const int NoConfiguredSeasonId = -1;
		/// <summary>
		/// Id of the season the maps were last built for. The -1 sentinel means any configured
		/// season id triggers a rebuild in OnCollectablesUpdated.
		/// </summary>
		private int _currentSeasonId = NoConfiguredSeasonId;
		private bool _isInitialCollectablesResponseReceived;

		protected IDictionary<int, IAlbum> AlbumsMap { get; private set; }
		protected IDictionary<int, ISet> SetsMap { get; private set; }
		protected IDictionary<int, IItem> ItemsMap { get; private set; }

		protected bool IsAssetCacheCleanupRequired { get; private set; }

		private IDataRouterService Router => CoreTechContext.Router;

		/// <summary>
		/// Created on first access from the factory with CoreTechContext. Subscribe, called from
		/// Initialize, is normally that first access.
		/// </summary>
		private ICollectablesService CollectablesApi
		{
			get
			{
				if (_collectablesService == null)
				{
					_collectablesService = CollectablesServiceFactory.GetOrCreateService(CoreTechContext);
				}

				return _collectablesService;
			}
		}

		/// <summary>
		/// True only if the season is configured, has at least one album, each album has at least
		/// one set, and each set has at least one item. For example, one album holding a set with
		/// no items gives false.
		/// </summary>
		protected bool IsModelDataValid => Season.IsConfigured &&
			                                   Season.Albums.Any() &&
			                                   Season.Albums.All(album => album.Sets.Any() &&
				                                   album.Sets.All(set => set.Items.Any()));

		public ISeason Season => CollectablesApi.Season;

		/// <summary>
		/// A season that is not configured counts as ended.
		/// </summary>
		public bool HasSeasonEnded => !Season.IsConfigured ||
		                              Season.Lifecycle.State == State.Ended;

		public BindableProperty<bool> IsFeatureEnabledForUser => _isFeatureEnabledForUser;

		public BindableProperty<bool> IsFeatureAccessible => IsFeatureAccessibleForUser;

		public IEnumerable<IAlbum> Albums => Season.Albums;

		public bool IsInitialCollectablesResponseReceived
		{
			get => _isInitialCollectablesResponseReceived;
			// Accessibility is re-evaluated only on a real change, so setting the same value twice
			// does nothing.
			private set
			{
				if (_isInitialCollectablesResponseReceived != value)
				{
					_isInitialCollectablesResponseReceived = value;
					EvaluateIsFeatureAccessible();
				}
			}
		}

		protected override void Initialize()
		{
			base.Initialize();

			Subscribe();
		}

		public override void Reset()
		{
			base.Reset();

			IsInitialCollectablesResponseReceived = false;
			ResetSeasonAndAlbumData();
		}

		private void ResetSeasonAndAlbumData()
		{
			AlbumsMap = null;
			SetsMap = null;
			ItemsMap = null;
			_boxTiers.Clear();
			_itemToSetMap = null;
			_setToAlbumMap = null;
			_currentSeasonId = NoConfiguredSeasonId;
		}

		protected override void Dispose()
		{
			Unsubscribe();
		}

		protected virtual void EvaluateIsFeatureAccessible()
		{
			// Before the first response, a user with the feature enabled is treated as having
			// access. After that response, access also needs a season that has not ended and valid
			// data. A disabled user never has access.
			IsFeatureAccessibleForUser.Value = IsFeatureEnabledForUser.Value &&
			                                   (!IsInitialCollectablesResponseReceived ||
			                                    (!HasSeasonEnded && IsModelDataValid));
		}

		public bool TryGetBoxTier(int tierId, out IBoxTier boxTier)
		{
			return _boxTiers.TryGetValue(tierId, out boxTier);
		}

		public bool TryGetParentAlbum(ISet set, out IAlbum album)
		{
			// Depends on the lookup built by CreateLookupMaps. An unknown set id logs an error and
			// returns false with a null album.
			if (!_setToAlbumMap.TryGetValue(set.Id, out int parentAlbum))
			{
				Log.Error(this, "Unrecognised setConfiguration id: {0}", set.Id);
				album = null;
				return false;
			}

			album = AlbumsMap[parentAlbum];
			return true;
		}

		public bool TryGetParentSet(IItem item, out ISet set)
		{
			if (!_itemToSetMap.TryGetValue(item.Id, out int parentSet))
			{
				Log.Error(this, "Unrecognised itemConfiguration id: {0}", item.Id);
				set = null;
				return false;
			}

			set = SetsMap[parentSet];
			return true;
		}

		public bool TryGetItem(int itemId, out IItem item)
		{
			return ItemsMap.TryGetValue(itemId, out item);
		}

		protected virtual void Subscribe()
		{
			CollectablesApi.Updated += OnCollectablesUpdated;
			// Attached to the Season object that exists when Subscribe runs.
			CollectablesApi.Season.Updated += OnSeasonUpdated;
			CollectablesApi.BoxesTiersAdded += OnBoxTiersAdded;
			CollectablesApi.Reset += OnApiReset;

			// Box deliveries pushed by the router are re-raised as BoxDelivered, and init data
			// decides whether the feature is enabled.
			Router.Subscribe<IBoxDeliveryFayePush>(OnBoxDelivered);
			Router.Subscribe<IInitData>(OnInitData);
		}

		private void OnApiReset()
		{
			// After the service resets, the cached maps and tiers are dropped and accessibility is
			// recomputed against the current season.
			ResetSeasonAndAlbumData();
			EvaluateIsFeatureAccessible();
		}

		private void OnBoxTiersAdded(IEnumerable<IBoxTier> boxTiers)
		{
			foreach (var boxTier in boxTiers)
			{
				CacheBoxTier(boxTier);
			}
		}

		protected virtual void OnInitData(IInitData initData)
		{
			SetUserIncludedInCollectablesFeature(initData);
		}

		protected virtual void CacheBoxTier(IBoxTier boxTier)
		{
			_boxTiers[boxTier.Id] = boxTier;
		}

		protected virtual void Unsubscribe()
		{
			CollectablesApi.Updated -= OnCollectablesUpdated;
			CollectablesApi.Season.Updated -= OnSeasonUpdated;
			CollectablesApi.BoxesTiersAdded -= OnBoxTiersAdded;
			CollectablesApi.Reset -= OnApiReset;

			Router.Unsubscribe<IBoxDeliveryFayePush>(OnBoxDelivered);
			Router.Unsubscribe<IInitData>(OnInitData);
		}

		private void OnBoxDelivered(IBoxDeliveryFayePush boxDelivery)
		{
			BoxDelivered?.Invoke(boxDelivery);
		}

		public IPromise UpdateCollectables()
		{
			IPromise outcome = CreatePromiseHandlingApiException();

			// On success the first response is marked received and any pending cleanup is cleared
			// before outcome resolves. A failure is passed to outcome, whose own Fail handler runs
			// HandleApiException.
			CollectablesApi.GetCollectables().Then(
				() =>
				{
					IsInitialCollectablesResponseReceived = true;
					IsAssetCacheCleanupRequired = false;
					outcome.Dispatch();
				}).Fail(outcome.ReportFail);

			return outcome;
		}

		public IPromise GetBoxes(int albumId)
		{
			IPromise outcome = CreatePromiseHandlingApiException();

			CollectablesApi.GetBoxes(albumId).Then(outcome.Dispatch).Fail(outcome.ReportFail);				

			return outcome;
		}

		public IPromise<IOpenedBox> OpenBox(int albumId, int tierId)
		{
            var boxOpening = CreatePromiseHandlingApiException<IOpenedBox>();

            CollectablesApi.OpenBox(albumId, tierId).Then(boxOpening.Dispatch).Fail(boxOpening.ReportFail);

            return boxOpening;
        }

		public virtual IPromise<IItemsStatusResponse> UpdateItems(int albumId, IEnumerable<int> itemIds)
		{
			var promise = CreatePromiseHandlingApiException<IItemsStatusResponse>();
			
			CollectablesApi.UpdateItems(albumId, itemIds).Then(promise.Dispatch).Fail(promise.ReportFail);
			
			return promise;
        }

		public IPromise<ITradeResultResponse> TradeDuplicatesValueForBox(int albumId)
		{
			var promise = CreatePromiseHandlingApiException<ITradeResultResponse>();
			
			CollectablesApi.Trade(albumId).Then(promise.Dispatch).Fail(promise.ReportFail);
			
			return promise;
		}

		/// <summary>
		/// The handler is attached before the promise is returned, so every ReportFail from a
		/// forwarded call reaches HandleApiException.
		/// </summary>
		private IPromise CreatePromiseHandlingApiException()
		{
			var promise = new Promise();

			promise.Fail(HandleApiException);

			return promise;
		}

		private IPromise<T> CreatePromiseHandlingApiException<T>()
		{
			var promise = new Promise<T>();

			promise.Fail(HandleApiException);

			return promise;
		}

		private void HandleApiException(Exception exception)
		{
			// Only CollectablesApiException changes state; other exceptions reach only the
			// caller's handlers. The explicit re-evaluation covers the case where the flag was
			// already true, because then the setter does not re-evaluate.
			if (exception is CollectablesApiException)
			{
				IsInitialCollectablesResponseReceived = true;
				EvaluateIsFeatureAccessible();
				IsAssetCacheCleanupRequired = true;
			}
		}

		private void SetUserIncludedInCollectablesFeature(IInitData initData)
		{
			// The feature counts as enabled when the init settings carry a non-empty collectables
			// base API path.
			_isFeatureEnabledForUser.Set(!string.IsNullOrEmpty(initData.Settings.CollectablesBaseApiPathUrl));
		}

		protected virtual void OnCollectablesUpdated()
		{
			// Maps are rebuilt only when the season id differs from the one last built. An
			// unconfigured season resets everything back to the sentinel id.
			if (_currentSeasonId != Season.Id)
			{
				if (Season != null && Season.IsConfigured)
				{
					_currentSeasonId = Season.Id;
					OnSeasonUpdated();
				}
				else
				{
					_currentSeasonId = NoConfiguredSeasonId;
					ResetSeasonAndAlbumData();
				}
			}
		}

		private void OnSeasonUpdated()
		{
			// ToDictionary throws on duplicate keys, so album ids, and set ids across all albums,
			// must be unique. Items first pass through Distinct, which drops items that compare
			// equal.
			AlbumsMap = CollectablesApi.Season.Albums.ToDictionary(album => album.Id, album => album);
			SetsMap = AlbumsMap.Values.SelectMany(album => album.Sets)
				.ToDictionary(set => set.Id, set => set);
			ItemsMap = AlbumsMap.Values.SelectMany(album => album.AllItems)
				.Distinct()
				.ToDictionary(item => item.Id, item => item);

			// Tiers are merged into the cache without clearing it, so tiers added earlier through
			// BoxesTiersAdded are kept.
			var boxTiers = AlbumsMap.Values.SelectMany(album => album.BoxTiers).Distinct();
			foreach (var boxTier in boxTiers)
			{
				_boxTiers[boxTier.Id] = boxTier;
			}

			// Must run after AlbumsMap is assigned, because both lookups are built from it.
			CreateLookupMaps();
		}

		/// <summary>
		/// Writes the current time, the season lifecycle and every cached album, set and item to
		/// the Unity console. It reads the maps, so they need to be built first.
		/// </summary>
		private void LogCollectables()
		{
			if (Season != null)
			{
				var time = new SelneTia.CyleBex.Core.Types.Time();
				UnityEngine.Debug.LogFormat("CoreTechTime: {0}", time.Now.ToLongDateString() + " " + time.Now.ToShortTimeString());
				UnityEngine.Debug.LogFormat("Season: {0} > start: {1} > end: {2} > state: {3}", Season.Id,
					Season.Lifecycle.StartTime.ToLongDateString() + " " + Season.Lifecycle.StartTime.ToShortTimeString(),
					Season.Lifecycle.EndTime.ToLongDateString() + " " + Season.Lifecycle.EndTime.ToShortTimeString(),
					Season.Lifecycle.State);
			}

			foreach (var album in AlbumsMap.Values)
			{
				UnityEngine.Debug.Log(album);
			}

			foreach (var set in SetsMap.Values)
			{
				UnityEngine.Debug.Log(set);
			}

			foreach (var item in ItemsMap.Values)
			{
				UnityEngine.Debug.Log(item);
			}
		}

		private void CreateLookupMaps()
		{
			// Pairs each item id with the id of the set holding it. An item id found in two sets
			// would make ToDictionary throw.
			_itemToSetMap = AlbumsMap.Values.SelectMany(album => album.Sets)
				.SelectMany(set => set.Items.Select(item => Tuple.Create(item.Id, set.Id)))
				.ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);

			// Pairs each set id with the id of its album, which TryGetParentAlbum then resolves
			// through AlbumsMap.
			_setToAlbumMap = AlbumsMap.Values.SelectMany(album => album.Sets.Select(set => Tuple.Create(set.Id, album.Id)))
				.ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
		}

		public virtual IPromise CollectSetRewards(ISet set)
		{
			// A plain Promise with no HandleApiException handler, so failures here do not touch
			// accessibility or the cleanup flag.
			Promise promise = new Promise();

			// With nothing to collect, the promise fails at once and no service call is made.
			if(!set.HasUncollectedRewards)
			{
				promise.ReportFail(new Exception(string.Format("SetConfiguration with id {0} has no rewards to collect", set.Id)));
				return promise;
			}

			CollectablesApi.CollectRewards(set.UncollectedRewards).Then(promise.Dispatch).Fail(promise.ReportFail);

			return promise;
		}

		public virtual IPromise CollectAlbumRewards(IAlbum album)
		{
			Promise promise = new Promise();

			if(!album.HasUncollectedRewards)
			{
				promise.ReportFail(new Exception(string.Format("AlbumConfiguration with id {0} has no rewards to collect", album.Id)));
				return promise;
			}

			CollectablesApi.CollectRewards(album.UncollectedRewards).Then(promise.Dispatch).Fail(promise.ReportFail);

			return promise;
		}

		public void DeleteAssetBundlesIfRequired()
		{
			// Deletes when an earlier request failed with a CollectablesApiException, or when the
			// user does not have the feature enabled.
			if (IsAssetCacheCleanupRequired ||
			    !IsFeatureEnabledForUser.Value)
			{
				DeleteCollectablesAssetsFromDisk();
			}
		}

		/// <summary>
		/// Empty hook that subclasses override to remove collectables assets from disk.
		/// </summary>
		protected virtual void DeleteCollectablesAssetsFromDisk()
		{
		}
	}
}
