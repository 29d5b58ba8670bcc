/*
 * Simple value objects implementing the collectables model and response interfaces, each filled
 * through its constructor and read back through getter-only properties. Dictionaries and sequences
 * are stored as the references passed in, so a test sees later changes to them and can read the
 * same instance back. UserAlbumStatus and TradeResultResponse fold a duplicates balance and a
 * time-until-next-trade into a new TradingStatus rather than keeping the two longs.
 * UserAlbumStatus.SetTierCount is the only member here that changes state, and it writes straight
 * into the caller's unopened-boxes dictionary.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Collectables.Model.Impl;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
    /// <summary>
    /// An album's status, keyed by album id, holding unopened box counts per tier id and item
    /// states per item id.
    /// </summary>
    [Serializable]
    class UserAlbumStatus : IUserAlbumStatus
    {
        private readonly int _albumId;
        private readonly string _message;
        private readonly ITradingStatus _tradingStatus;
        private readonly IDictionary<int, ItemState> _items;
        private readonly IDictionary<int, int> _unopenedBoxes;

        public UserAlbumStatus(int albumId, string message, long duplicatesBalance, long timeUntilNextTrade, IDictionary<int, int> unopenedBoxes, IDictionary<int, ItemState> items)
        {
            _albumId = albumId;
            _message = message;
            _tradingStatus = new TradingStatus(duplicatesBalance, timeUntilNextTrade);
            _unopenedBoxes = unopenedBoxes;
            _items = items;
        }

        public int AlbumId => _albumId;

        public string Message => _message;

        public ITradingStatus TradingStatus => _tradingStatus;
        public IDictionary<int, int> UnopenedBoxes => _unopenedBoxes;
        public IDictionary<int, ItemState> Items => _items;

        /// <summary>
        /// Sets the unopened box count for a tier and reports whether anything changed. With boxes
        /// {3: 2}, SetTierCount(3, 2) returns false and leaves it alone, SetTierCount(3, 5)
        /// overwrites to {3: 5} and returns true, and SetTierCount(7, 1) adds a new entry and
        /// returns true. The write lands in the dictionary given to the constructor.
        /// </summary>
        public bool SetTierCount(int tierId, int count)
        {
            int currentCount;
            // TryGetValue avoids a second lookup and keeps Add below from throwing on a tier that
            // is already present.
            if (_unopenedBoxes.TryGetValue(tierId, out currentCount))
            {
                if (currentCount != count)
                {
                    _unopenedBoxes[tierId] = count;
                    return true;
                }
            }
            else
            {
                _unopenedBoxes.Add(tierId, count);
                return true;
            }
            return false;
        }
    }




    /// <summary>
    /// Boxes result for one album, with the error fields inherited from ErrorModel.
    /// </summary>
    class BoxesResponse : ErrorModel, IBoxesResponse
    {
        private readonly int _albumId;
        private readonly IBoxes _boxes;

        public BoxesResponse(int albumId, IBoxes boxes)
        {
            _albumId = albumId;
            _boxes = boxes;
        }

        public int AlbumId => _albumId;

        public IBoxes Boxes => _boxes;
    }

    /// <summary>
    /// Season configuration plus album statuses. Each field is exposed under two property names, so
    /// both names always return the same objects.
    /// </summary>
    class CollectablesResponse : ErrorModel, ICollectablesResponse
    {
        private readonly ISeasonConfiguration _seasonConfiguration;
        private readonly IEnumerable<IUserAlbumStatus> _albumStatuses;

        public CollectablesResponse(ISeasonConfiguration seasonConfiguration, IEnumerable<IUserAlbumStatus> albumAlbumInfos)
        {
            _seasonConfiguration = seasonConfiguration;
            _albumStatuses = albumAlbumInfos;
        }

        public ISeasonConfiguration SeasonConfiguration => _seasonConfiguration;

        public IEnumerable<IUserAlbumStatus> AlbumStatuses => _albumStatuses;


        public ISeasonConfiguration Season => _seasonConfiguration;

        public IEnumerable<IUserAlbumStatus> UserAlbumsStatus => _albumStatuses;
    }

    /// <summary>
    /// Item-state updates for an album with optional rewards. Enumerating it yields the update
    /// dictionary's key/value pairs directly.
    /// </summary>
    class ItemsStatusResponse : ErrorModel, IItemsStatusResponse, System.Collections.IEnumerable
    {
        private int _albumId;
        private IDictionary<int, ItemState> _itemUpdates;
        private IEnumerable<IUncollectedReward> _rewards;

        public ItemsStatusResponse(int albumId, IDictionary<int, ItemState> itemUpdates, IEnumerable<IUncollectedReward> rewards = null)
        {
            _albumId = albumId;
            _itemUpdates = itemUpdates;
            // Rewards stays null when the caller leaves the argument out; no empty sequence is
            // substituted.
            _rewards = rewards;
        }

        public int AlbumId => _albumId;

        public IDictionary<int, ItemState> ItemUpdates => _itemUpdates;

        public IEnumerable<IUncollectedReward> Rewards => _rewards;

        /// <summary>
        /// Forwards to the stored dictionary's enumerator, so a null itemUpdates makes enumeration
        /// throw.
        /// </summary>
        public IEnumerator<KeyValuePair<int, ItemState>> GetEnumerator()
        {
            return _itemUpdates.GetEnumerator();
        }

        /// <summary>
        /// The non-generic IEnumerable form routes to the generic method, so both see the same
        /// pairs.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }

    /// <summary>
    /// Result of opening a box of one tier: the new duplicate balance and the item states it
    /// changed.
    /// </summary>
    class OpenBoxResponse : ErrorModel, IOpenedBoxResponse
    {
        private readonly int _albumId;
        private readonly int _tierId;
        private readonly long _duplicateBalance;
        private readonly IDictionary<int, ItemState> _itemUpdates;

        public OpenBoxResponse(int albumId, int tierId, long duplicateBalance, IDictionary<int, ItemState> itemUpdates)
        {
            _albumId = albumId;
            _tierId = tierId;
            _duplicateBalance = duplicateBalance;
            _itemUpdates = itemUpdates;
        }

        public int AlbumId => _albumId;
        public int TierId => _tierId;

        public long DuplicateBalance => _duplicateBalance;

        public IDictionary<int, ItemState> ItemUpdates => _itemUpdates;
    }

    /// <summary>
    /// Trade outcome: coins, awarded tier and rewards, plus a TradingStatus built here from the
    /// balance and wait time.
    /// </summary>
    class TradeResultResponse : ErrorModel, ITradeResultResponse
    {
        private readonly int _albumId;
        private readonly IPlayer _user;
        private readonly long _coinsReward;
        private readonly int _awardedTierId;
        private readonly ITradingStatus _tradingStatus;
        private readonly IEnumerable<IUncollectedReward> _rewarded;

        public TradeResultResponse(int albumId, IPlayer player, long coinsReward, long duplicatesBalance, int awardedTierId, long timeUntilNextTrade, IEnumerable<IUncollectedReward> rewards)
        {
            _albumId = albumId;
            _user = player;
            _coinsReward = coinsReward;
            _awardedTierId = awardedTierId;
            // duplicatesBalance and timeUntilNextTrade are kept only inside this TradingStatus,
            // not in their own fields.
            _tradingStatus = new TradingStatus(duplicatesBalance, timeUntilNextTrade);
            _rewarded = rewards;
        }

        public int AlbumId => _albumId;

        public IPlayer User => _user;

        public IEnumerable<IUncollectedReward> Rewarded => _rewarded;

        public long CoinReward => _coinsReward;

        public int AwardedTierId => _awardedTierId;
        public ITradingStatus TradingStatus => _tradingStatus;
    }
}
