/*
 * Keeps the client-side collectables state. It owns a Season, listens to its events to index
 * albums and sets by id, hooks their reward events and re-raises all of these through its own
 * events. Server responses arrive through the Update overloads: each finds the target album by id,
 * hands it the data and then raises Updated. Reward records are sorted between albums, sets and an
 * orphaned collection, while queries and Collect run across all of them. Albums reach _albumMap
 * only through the season's AlbumsAdded event, so album updates depend on the season configuration
 * having been applied first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Collectables;
using SelneTia.CyleBex.Domains.Collectables.Collections;
using SelneTia.CyleBex.Domains.Collectables.Impl;
using SelneTia.CyleBex.Integration.Collectables;

namespace SelneTia.CyleBex.Domains.Collectables
{
    public partial class CollectablesManager : ICollectablesWriter, ICollectablesReader, IEnumerable<IAlbum>, IRewardable
    {
        private readonly IMutableSeason _season;

        /// <summary>
        /// Holds the reward records that no album or set loop in Update claims. Reward queries
        /// place it between the albums and the sets.
        /// </summary>
        private RewardCollection _orphanedRewards;

        /// <summary>
        /// These id lookups are filled and emptied only by the season's album and set events and by
        /// DoReset. GetAlbum reads _albumMap, while reward sorting and queries read _setMap.
        /// </summary>
        private IDictionary<int, IMutableAlbum> _albumMap;
        private IDictionary<int, IMutableSet> _setMap;

        public CollectablesManager(
            ITime time,
            IDeferredCallFactory deferredCallFactory)
        {
            // The season is built once here. DoReset disposes it but does not replace it.
            _season = new Season(time, deferredCallFactory);

            Initialise();
        }

        public event Action Updated;

        /// <summary>
        /// Raised with the album id and then the tier id when a box delivery names a tier that no
        /// album has.
        /// </summary>
        public event Action<int, int> UnrecognisedBoxTierIdEncountered;

        public event Action<IEnumerable<IBoxTier>> BoxTiersAdded;

        public event Action<IEnumerable<IBoxTier>> BoxTiersRemoved;

        public event Action<IOpenedBox> BoxOpened;

        public event Action<IEnumerable<IAlbum>> AlbumsRemoved;

        public event Action<IEnumerable<IAlbum>> AlbumsAdded;

        /// <summary>
        /// Raised through HandleAlbumOrSetCompleted, from the season's own event or from a set
        /// completing or being added already complete.
        /// </summary>
        public event Action<IEnumerable<IReward>> AlbumOrSetCompleted;

        public event Action Reset;

        public ISeason Season => _season;

        /// <summary>
        /// Rebuilt on every access from the current albums, so TryGetBoxTier scans every album's
        /// tiers.
        /// </summary>
        public IEnumerable<IBoxTier> BoxTiers => Albums.SelectMany(album => album.BoxTiers);
        
        public IEnumerable<IAlbum> Albums => Season.Albums;

        /// <summary>
        /// Only the unlocked part of the orphaned collection is exposed.
        /// </summary>
        public IEnumerable<IReward> OrphanedRewards
        {
            get { return _orphanedRewards.UnlockedRewards; }
        }

        private void Initialise()
        {
            // Season events are the only path that fills _albumMap and _setMap.
            _season.Updated += NotifyUpdated;
            _season.AlbumsAdded += OnAlbumsAdded;
            _season.AlbumsRemoved += OnAlbumsRemoved;
            _season.BoxTiersAdded += OnBoxTiersAdded;
            _season.BoxTiersRemoved += OnBoxTiersRemoved;
            _season.SetsAdded += OnSetsAdded;
            _season.SetsRemoved += OnSetsRemoved;
            _season.AlbumOrSetCompleted += HandleAlbumOrSetCompleted;
            _albumMap = new Dictionary<int, IMutableAlbum>();
            _setMap = new Dictionary<int, IMutableSet>();

            _orphanedRewards = new RewardCollection();
        }

        private void NotifyUpdated()
        {
            if (Updated != null) Updated();
        }

        private void OnSetsAdded(IEnumerable<ISet> sets)
        {
            foreach (IMutableSet set in sets.Cast<IMutableSet>())
            {
                _setMap[set.Id] = set;
                
                set.RewardsUnlocked += OnRewardsUnlocked;
                set.RewardsUpdated += OnRewardUpdated;
                
                // A set that is already complete when added reports its rewards at once. Only
                // unfinished sets subscribe to Completed.
                if (set.IsCompleted)
                {
                    HandleAlbumOrSetCompleted(set.Rewards);
                }
                else
                {
                    set.Completed += HandleAlbumOrSetCompleted;
                }
            }
        }

        private void OnSetsRemoved(IEnumerable<ISet> sets)
        {
            foreach (IMutableSet set in sets.Cast<IMutableSet>())
            {
                // Unhooking the handlers stops a removed set from still raising this manager's
                // events.
                _setMap.Remove(set.Id);
                set.RewardsUnlocked -= OnRewardsUnlocked;
                set.RewardsUpdated -= OnRewardUpdated;
                set.Completed -= HandleAlbumOrSetCompleted;
            }
        }

        private void HandleAlbumOrSetCompleted(IEnumerable<IReward> rewards)
        {
            if (AlbumOrSetCompleted != null)
                AlbumOrSetCompleted(rewards);
        }

        private void OnAlbumsAdded(IEnumerable<IAlbum> albums)
        {
            // The sequence is materialised once, so the albums hooked here and the collection
            // passed to AlbumsAdded are the same even if the source is lazy.
            var list = albums as List<IAlbum> ?? albums.ToList();
            foreach (IAlbum album in list)
            {
                // The explicit cast throws InvalidCastException for an album that is not
                // IMutableAlbum. A repeated id overwrites the earlier entry. Album completion is
                // not hooked here; it arrives through the season's AlbumOrSetCompleted.
                _albumMap[album.Id] = (IMutableAlbum)album;

                album.RewardsUnlocked += OnRewardsUnlocked;
                album.RewardsUpdated += OnRewardUpdated;
            }

            if (AlbumsAdded != null)
                AlbumsAdded(list);
        }

        private void OnAlbumsRemoved(IEnumerable<IAlbum> albums)
        {
            var list = albums as List<IAlbum> ?? albums.ToList();
            foreach (IAlbum album in list)
            {
                _albumMap.Remove(album.Id);

                album.RewardsUnlocked -= OnRewardsUnlocked;
                album.RewardsUpdated -= OnRewardUpdated;
            }

            if (AlbumsRemoved != null)
                AlbumsRemoved(list);
        }

        private void OnBoxTiersAdded(IEnumerable<IBoxTier> boxTiers)
        {
            if (BoxTiersAdded != null)
                BoxTiersAdded(boxTiers);
        }

        private void OnBoxTiersRemoved(IEnumerable<IBoxTier> boxTiers)
        {
            if (BoxTiersRemoved != null)
                BoxTiersRemoved(boxTiers);
        }

        private void OnRewardsUnlocked(IEnumerable<IReward> rewards)
        {
            if (RewardsUnlocked != null) RewardsUnlocked(rewards);
        }

        private void OnRewardUpdated()
        {
            if (RewardsUpdated != null) RewardsUpdated();
        }

        private IMutableAlbum GetAlbum(int albumId)
        {
            IMutableAlbum album = null;

            // Throws a plain Exception for an unknown id. Each overload that calls it therefore
            // stops before that album is changed, though albums updated earlier in a loop keep
            // their changes.
            if (!_albumMap.TryGetValue(albumId, out album))
            {
                throw new Exception(string.Format("No Album with Id: {0}", albumId));
            }

            return album;
        }

        private bool TryGetBoxTier(int boxTierId, out IBoxTier boxTier)
        {
            // Returns the first tier with a matching id across all albums, and false when there is
            // none.
            boxTier = BoxTiers.FirstOrDefault(boxTierDef => boxTierDef.Id == boxTierId);

            return boxTier != null;
        }

        public void Update(ICollectablesResponse response)
        {
            if (response == null) return;

            // Season configuration goes first because album statuses are resolved through
            // _albumMap, which only OnAlbumsAdded fills.
            Update(response.Season);
            Update(response.UserAlbumsStatus);

            // Updated can fire up to three times for one response: once from each inner Update and
            // once here.
            NotifyUpdated();
        }

        private void Update(IEnumerable<IUserAlbumStatus> data)
        {
            foreach (IUserAlbumStatus albumData in data)
            {
                IMutableAlbum album = GetAlbum(albumData.AlbumId);
                album.Update(albumData);
            }

            NotifyUpdated();
        }

        private void Update(ISeasonConfiguration data)
        {
            if (data == null) return;

            _season.Update(data);

            NotifyUpdated();
        }

        public void Update(IItemsStatusResponse data)
        {
            IMutableAlbum album = GetAlbum(data.AlbumId);
            album.Update(data);

            NotifyUpdated();
        }

        public void Update(IBoxDeliveryFayePush data)
        {
            IMutableAlbum album = GetAlbum(data.AlbumId);
            album.Update(data);

            IBoxTier boxTier;
            // The album has already been updated even when the tier is unknown. In that case an
            // error is logged and UnrecognisedBoxTierIdEncountered fires instead of Updated.
            if (!TryGetBoxTier(data.TierId, out boxTier))
            {
                Log.Error(this, "Unrecognised boxTierId: {0}", data.TierId);

                if(UnrecognisedBoxTierIdEncountered != null)
                    UnrecognisedBoxTierIdEncountered(data.AlbumId, data.TierId);
            }
            else
            {
                NotifyUpdated();
            }
        }

        public void Update(IOpenedBoxResponse data)
        {
            var albumId = data.AlbumId;
            IMutableAlbum album = GetAlbum(albumId);

            // items lines up with ItemUpdates by index and holds null for each key missing from
            // the album's item map. This is why the logging loop can recover the key with
            // ElementAt(i).
            IMutableItem[] items = data.ItemUpdates
                .Select(id => album.AllItemsMap.ContainsKey(id.Key) ? album.AllItemsMap[id.Key] : null)
                .ToArray();

            if (items.Any(item => item == null))
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        Log.Error(this, "Unidentified item id: {0}", data.ItemUpdates.ElementAt(i).Key);
                    }
                }
            }

            // New items are picked before album.Update runs, while their state still shows
            // UNCOLLECTED. Moving this after the update would give an empty list.
            IMutableItem[] newItems = items.Where(item => item != null && item.State == ItemState.UNCOLLECTED).ToArray();
            // Taken before album.Update for the same reason as newItems. For example, a response
            // balance of 7 against a stored balance of 4 gives a delta of 3.
            long duplicateBalanceDelta = data.DuplicateBalance - album.DuplicatesBalance;

            album.Update(data);

            if (BoxOpened != null)
            {
                // The full items array, nulls included, goes into OpenedBox. It is built only when
                // BoxOpened has a listener.
                var openedBox = new OpenedBox(albumId, newItems, items, duplicateBalanceDelta);
                BoxOpened(openedBox);
            }

            NotifyUpdated();
        }

        public void Update(IBoxesResponse boxesUpdate)
        {
            var album = GetAlbum(boxesUpdate.AlbumId);
            album.Update(boxesUpdate);

            NotifyUpdated();
        }

        public void Update(IAlbumStatusesUpdate data)
        {
            foreach (IUserAlbumStatus statusData in data.Statuses)
            {
                IMutableAlbum album = GetAlbum(statusData.AlbumId);
                album.Update(statusData);
            }

            NotifyUpdated();
        }

        public void Update(ITradeResultResponse data)
        {
            IMutableAlbum album = GetAlbum(data.AlbumId);
            album.Update(data);

            NotifyUpdated();
        }

        /// <summary>
        /// Only rewards whose Source is one of the completion kinds survive the first filter.
        /// The album and set loops below take the albumCompletion and setCompletion rewards, and
        /// every other surviving reward falls through to the orphaned collection.
        /// </summary>
        public void Update(IEnumerable<IUncollectedReward> rewards)
        {
            // A null sequence changes nothing, and no event is raised by this overload in any
            // case.
            if (rewards == null) return;

            //album completion must use live, active albums
            IEnumerable<IUncollectedReward> uncollectedRewardsDataSet = rewards.Where(r =>
                r.Source == RewardSourceType.albumCompletion ||
                r.Source == RewardSourceType.setCompletion ||
                r.Source == RewardSourceType.activeAlbumCompletion ||
                r.Source == RewardSourceType.activeSetCompletion ||
                r.Source == RewardSourceType.activeArtistAlbumCompletion).ToList();

            IEnumerable<IUncollectedReward> uncollectedRewardsData = uncollectedRewardsDataSet;
            // Albums come from Season.Albums through this enumerator. Each album and each set
            // receives a list, which is empty when nothing matches. For example, records
            // albumCompletion linked "5", setCompletion linked "12" and activeSetCompletion go to
            // album 5, set 12 and the orphaned collection.
            foreach (IMutableAlbum album in this.Cast<IMutableAlbum>())
            {
                List<IUncollectedReward> albumRewardsData =
                    uncollectedRewardsDataSet.Where(r =>
                        r.Source == RewardSourceType.albumCompletion && r.LinkedId == album.Id.ToString()).ToList();
                // The Except calls chain lazily and run only at the ToList below. Except uses
                // default equality, so repeated records also collapse into one.
                uncollectedRewardsData = uncollectedRewardsData.Except(albumRewardsData);
                album.Update(albumRewardsData);
            }
            
            foreach (IMutableSet set in _setMap.Values)
            {
                List<IUncollectedReward> setRewardsData =
                    uncollectedRewardsDataSet.Where(r =>
                        r.Source == RewardSourceType.setCompletion && r.LinkedId == set.Id.ToString()).ToList();
                uncollectedRewardsData = uncollectedRewardsData.Except(setRewardsData);
                set.Update(setRewardsData);
            }

            List<IUncollectedReward> seasonRewardsListData = uncollectedRewardsData.ToList();
            if (seasonRewardsListData.Any())
            {
                // The orphaned collection is touched only when something is left over. It is given
                // the reward items first and then the records themselves.
                _orphanedRewards.Update(seasonRewardsListData.Select(o => o.Item));
                _orphanedRewards.Update(seasonRewardsListData);
            }
        }

        public void DoReset()
        {
            // Disposes the season and empties both maps before raising Reset. The orphaned
            // collection is left as it is.
            _season.Dispose();
            _albumMap.Clear();
            _setMap.Clear();

            if (Reset != null)
            {
                Reset();
            }
        }
        
        public void Collect(IEnumerable<IReward> rewards)
        {
            // Materialised once so a lazy source is enumerated a single time. Every rewardable
            // receives the whole list.
            List<IReward> rewardsList = rewards.ToList();
            foreach (var rewardable in AllRewardables)
                rewardable.Collect(rewardsList);
        }
        
        public IEnumerator<IAlbum> GetEnumerator()
        {
            // Enumerating the manager yields Season.Albums. AllRewardables and the reward sorting
            // rely on this through this.Cast.
            return Albums.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
