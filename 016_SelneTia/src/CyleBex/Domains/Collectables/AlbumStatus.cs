/*
 * Holds one user's album progress as three parts: trading status, unopened box counts per tier and
 * item statuses. Each Update overload routes one kind of server response or push into the parts it
 * touches. The three events attach handlers straight to the parts' own Updated events rather than
 * to this wrapper. The read-only properties return those same part objects, so later updates show
 * through references already handed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables.Collections;
using SelneTia.CyleBex.Domains.Collectables.Impl;

namespace SelneTia.CyleBex.Domains.Collectables
{
	internal class AlbumStatus : IMutableAlbumStatus
	{
		private readonly IMutableTradingStatus _tradingStatus;
		private readonly BoxCountCollection _unopenedBoxes;
		private readonly ItemStatusCollection _items;

		public event Action UnopenedBoxesUpdated
		{
			add { _unopenedBoxes.Updated += value; }
			remove { _unopenedBoxes.Updated -= value; }
		}

		public event Action TradeStatusUpdated
		{
			add { _tradingStatus.Updated += value; }
			remove { _tradingStatus.Updated -= value; }
		}

		public event Action ItemStatusesUpdated
		{
			add { _items.Updated += value; }
			remove { _items.Updated -= value; }
		}

		public ITradingStatus TradingStatus
		{
			get { return _tradingStatus; }
		}

		public IEnumerable<IBoxTierCount> UnopenedBoxes
		{
			get { return _unopenedBoxes; }
		}

		public IEnumerable<IItemStatus> Items
		{
			get { return _items; }
		}

		public AlbumStatus(ITime time)
		{
			_tradingStatus = new TradingStatus(time);
			_unopenedBoxes = new BoxCountCollection();
			_items = new ItemStatusCollection();
		}

		public void Update(IEnumerable<IItem> allItems)
		{
			// Only the ids are passed on, materialized once into an array before the collection
			// sees them.
			_items.SetAllItemIds(allItems.Select(item => item.Id).ToArray());
		}

		public void Update(IUserAlbumStatus albumStatus)
		{
			Update(albumStatus.TradingStatus);
			Update(albumStatus.UnopenedBoxes, isAbsoluteUpdate: true);
			_items.Update(albumStatus.Items, isAbsoluteUpdate: true);
		}

		public void Update(IBoxesResponse boxes)
		{
			Update(boxes.Boxes.UnopenedBoxes, isAbsoluteUpdate: true);
		}

		public void Update(IOpenedBoxResponse openBoxResponse)
		{
			// An opened box touches all three parts, and each part reads its own slice of the same
			// response.
			_tradingStatus.Update(openBoxResponse);
			_unopenedBoxes.Update(openBoxResponse);
			_items.Update(openBoxResponse);
		}

		/// <summary>
		/// The full name picks the model interface; an unqualified ITradingStatus here would be
		/// looked up in the enclosing namespace first.
		/// </summary>
		public void Update(SelneTia.CyleBex.Collectables.Model.ITradingStatus tradingStatus)
		{
			_tradingStatus.Update(tradingStatus);
		}

		public void Update(ITradeResultResponse tradeResultResponse)
		{
			// Each CollectableBox reward adds one to the tier whose id is its LinkedId, so two
			// rewards with LinkedId "3" raise tier 3 by two; int.Parse throws FormatException on a
			// non-numeric LinkedId, and the trading status below is then not applied.
			tradeResultResponse.Rewarded
				.Where(r => r.Item.Type == RewardType.CollectableBox)
				.ForEach(box => _unopenedBoxes.IncrementBoxTier(int.Parse(box.LinkedId)));
			Update(tradeResultResponse.TradingStatus);
		}

		public void Update(IItemsStatusResponse itemsStatusResponse, bool isAbsoluteUpdate)
		{
			_items.Update(itemsStatusResponse.ItemUpdates, isAbsoluteUpdate);
		}

		public void Update(IBoxDeliveryFayePush boxDeliveryFayePush)
		{
			_unopenedBoxes.IncrementBoxTier(boxDeliveryFayePush.TierId);
		}

		public void Update(IDictionary<int, ItemState> itemUpdates, bool isAbsoluteUpdate)
		{
			_items.Update(itemUpdates, isAbsoluteUpdate);
		}

		public void Update(IDictionary<int, int> unopenedBoxes, bool isAbsoluteUpdate, IList<int> deliveredBoxTierIds = null)
		{
			_unopenedBoxes.Update(unopenedBoxes, isAbsoluteUpdate, deliveredBoxTierIds);
		}

		public IMutableItemStatus GetItemStatusForId(int itemId)
		{
			return _items.GetOrCreateStatus(itemId);
		}
	}
}
