/*
 * Tracks how many unopened boxes exist for one tier and passes the new count with each change
 * event.
 */
using System;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
	internal class BoxTierCount : IMutableBoxTierCount
	{
		private readonly int _id;
		private int _count;

		public BoxTierCount(int id)
		{
			_id = id;
		}

		public event Action<int> Updated;

		public int Id
		{
			get { return _id; }
		}

		public int Count
		{
			get { return _count; }
		}

		public void Update(int count)
		{
			// Setting the same count raises no event.
			if (_count == count) return;

			_count = count;

			NotifyUpdate();
		}

		public bool TryDecrement()
		{
			// The count never goes below zero; a decrement at zero logs a warning and returns
			// false without raising Updated.
			if (_count > 0)
			{
				_count--;

				NotifyUpdate();
				return true;
			}

			Log.Warn(this, "Cannot decrement box count that is already zero. Id: {0}", _id);
			return false;
		}

		public void Increment()
		{
			_count++;
			NotifyUpdate();
		}

		private void NotifyUpdate()
		{
			if (Updated != null)
				Updated(_count);
		}
	}
}
