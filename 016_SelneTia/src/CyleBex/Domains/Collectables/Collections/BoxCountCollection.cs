/*
 * Tracks unopened box counts per tier id and raises one parameterless Updated event when they
 * change. Counts change in three ways: one box is consumed by an opened-box response, one box is
 * added by IncrementBoxTier, or a bulk sync applies a tier-to-count map that can also drop tiers
 * it does not mention. Each tier count's own change event sets a shared flag, which the bulk sync
 * reads to decide whether anything changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domains.Collectables.Impl;

namespace SelneTia.CyleBex.Domains.Collectables.Collections
{
	internal class BoxCountCollection : IEnumerable<IBoxTierCount>
	{
		public event Action Updated;

		private readonly IDictionary<Int32, IMutableBoxTierCount> _boxTierCounts = new Dictionary<int, IMutableBoxTierCount>();
		/// <summary>
		/// Set by any tier count's change event. Each bulk Update resets it at the start, so only
		/// changes from that call are counted.
		/// </summary>
		private Boolean _valueUpdated;

		public void Update(IOpenedBoxResponse openedBoxResponse)
		{
			// An unknown tier is logged and ignored rather than created.
			if(!_boxTierCounts.TryGetValue(openedBoxResponse.TierId, out var boxTier))
			{
				Log.Warn(this, "User doesn't have any boxes with tier id {0} to decrement!", openedBoxResponse.TierId);
				return;
			}
			// Listeners hear about it only when the tier count reports a successful decrement.
			if(boxTier.TryDecrement() && Updated != null)
			{
				Updated();
			}
		}
		
		public void IncrementBoxTier(Int32 tierId)
		{
			if(!_boxTierCounts.TryGetValue(tierId, out var boxTier))
			{
				boxTier = CreateBoxTierCount(tierId);
			}
			boxTier.Increment();
			if(Updated != null)
			{
				Updated();
			}
		}

		public void Update(IDictionary<Int32, Int32> unopenedBoxCounts, Boolean isAbsoluteUpdate, IList<Int32> deliveredBoxIds = null)
		{
			if(unopenedBoxCounts == null)
			{
				return;
			}
			_valueUpdated = false;
			var newBoxes = new List<IBoxTierCount>();
			var removedBoxes = _boxTierCounts.Values.ToList();
			foreach(var kvp in unopenedBoxCounts)
			{
				var tierId = kvp.Key;
				var count = kvp.Value;
				if(_boxTierCounts.ContainsKey(tierId))
				{
					removedBoxes.Remove(_boxTierCounts[tierId]);
				}
				else
				{
					newBoxes.Add(CreateBoxTierCount(tierId));
				}
				// The comparison runs before the new count is applied. For example, a stored count
				// of 2 and an incoming count of 4 adds the tier id.
				if(deliveredBoxIds != null && _boxTierCounts[tierId].Count < count)
				{
					deliveredBoxIds.Add(tierId);
				}
				_boxTierCounts[tierId].Update(count);
			}
			var removedBoxesAny = removedBoxes.Any();
			// In a partial update, tiers missing from the map keep their counts. Only an absolute
			// update drops them and detaches their handler.
			if(isAbsoluteUpdate)
			{
				if (removedBoxesAny)
				{
					foreach (var boxTierCount in removedBoxes)
					{
						boxTierCount.Updated -= OnBoxCountUpdated;
						_boxTierCounts.Remove(boxTierCount.Id);
					}
				}
			}
			if(newBoxes.Any() || _valueUpdated || (isAbsoluteUpdate && removedBoxesAny))
			{
				if(Updated != null)
				{
					Updated();
				}
			}
		}

		private IMutableBoxTierCount CreateBoxTierCount(int tierId)
		{
			var tier = new BoxTierCount(tierId);
			tier.Updated += OnBoxCountUpdated;
			_boxTierCounts[tierId] = tier;
			return tier;
		}

		private void OnBoxCountUpdated(int count)
		{
			_valueUpdated = true;
		}

		public IEnumerator<IBoxTierCount> GetEnumerator()
		{
			return _boxTierCounts.Values.Cast<IBoxTierCount>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
