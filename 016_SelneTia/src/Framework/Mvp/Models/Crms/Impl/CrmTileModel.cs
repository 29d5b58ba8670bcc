/*
 * Keeps a list of CRM tiles for each image-tile id and raises CrmAdded or CrmRemoved whenever a
 * list changes. The base class's subscribe hooks route items delivered or removed through the
 * image-tile delivery method into OnCrmHandler and OnCrmRemovedHandler. Adding builds and
 * validates a tile and skips any Id already held for that tile id. It also looks up the game
 * model's tile configuration, ignores tile ids without one, and evicts the oldest entry when the
 * tile is full. Removal matches by the item's OfferId.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Crms.Impl
{
	public class CrmTileModel : AbstractCrmModel, ICrmTileModel
	{
		protected Dictionary<string, List<ICrmTile>> CrmStore = new Dictionary<string, List<ICrmTile>>();

		public event Action<string, ICrmTile> CrmAdded;

		public event Action<string, ICrmTile> CrmRemoved;

		protected override void SubscribeToCrms()
		{
			SubscribeToAll<ICrmImageTileDeliveryMethod>();
			SubscribeToRemovingAll<ICrmImageTileDeliveryMethod>();
		}

		protected override void UnsubscribeFromCrms()
		{
			UnsubscribeFromAll<ICrmImageTileDeliveryMethod>();
			UnsubscribeFromRemovingAll<ICrmImageTileDeliveryMethod>();
		}

		protected override void OnCrmHandler(ICrmItem crmItem)
		{
			string tileId = GetTileId(crmItem);
			CrmTile crmTile = Builder.BuildCrmTile(crmItem);

			if(crmTile.IsValid)
			{
				// A tile whose Id is already in this tile's list is ignored, so a repeated
				// delivery adds nothing and raises no event.
				if(!CrmAlreadyAdded(tileId, crmTile.Id))
				{
					AddCrmToTile(tileId, crmTile);
				}
			}
			else
			{
				Log.Debug(this, "CrmTile is not valid: DA: {0}, TA: {1}", crmTile.DisplayAction, crmTile.TargetAction);
			}
		}

		protected override void OnCrmRemovedHandler(ICrmItem crmItem)
		{
			var tileId = GetTileId(crmItem);
			var crmId = crmItem.OfferId;

			if (CrmAlreadyAdded(tileId, crmId))
			{
				RemoveCrmFromTile(tileId, crmId);
			}
		}

		private string GetTileId(ICrmItem crm)
		{
			return (crm.DeliveryMethod as ICrmImageTileDeliveryMethod).TileId;
		}

		bool HasTileReachedMaximumCrms(ICrmTileConfiguration tile, int crmCount)
		{
			// This is exact equality. With MaxCrms 3 and three stored, the caller evicts one
			// before appending, which keeps the count at 3.
			return tile.MaxCrms == crmCount;
		}

		bool CrmAlreadyAdded(string tileId, string crmId)
		{
			List<ICrmTile> crms;
			if(CrmStore.TryGetValue(tileId, out crms))
			{
				return crms.Any(crm => crm.Id == crmId);
			}

			return false;
		}

		/// <summary>
		/// Hands out the stored list itself, so the caller sees later additions and removals.
		/// </summary>
		public bool TryGetCrmsForTile(string tileId, out List<ICrmTile> crms)
		{
			return CrmStore.TryGetValue(tileId, out crms);
		}

		void AddCrmToTile(string tileId, ICrmTile crm)
		{
			var gameModel = Get<IGameModel>();
			ICrmTileConfiguration tileConfig = gameModel.GetCrmTileConfiguration(tileId);
			if(tileConfig != null)
			{
				List<ICrmTile> crms;
				if(CrmStore.TryGetValue(tileId, out crms))
				{
					if(HasTileReachedMaximumCrms(tileConfig, crms.Count))
					{
						// New entries are appended, so index 0 is the earliest added. CrmRemoved
						// fires for it before CrmAdded fires for the new tile.
						RemoveCrmFromTile(tileId, crms[0]);
					}

					crms.Add(crm);
				}
				else
				{
					// The first CRM for a tile id starts a new list, and no capacity check is made
					// on this path.
					crms = new List<ICrmTile>();
					crms.Add(crm);
					CrmStore.Add(tileId, crms);
				}

				// notify listeners
				if(CrmAdded != null)
				{
					CrmAdded(tileId, crm);
				}
			}
		}

		void RemoveCrmFromTile(string tileId, string crmId)
		{
			List<ICrmTile> crms;
			if(CrmStore.TryGetValue(tileId, out crms))
			{
				RemoveCrmFromTile(tileId, crms.Find(c => c.Id == crmId));
			}
		}

		void RemoveCrmFromTile(string tileId, ICrmTile crm)
		{
			CrmStore[tileId].Remove(crm);

			if(CrmRemoved != null)
			{
				CrmRemoved(tileId, crm);
			}
		}
	}
}
