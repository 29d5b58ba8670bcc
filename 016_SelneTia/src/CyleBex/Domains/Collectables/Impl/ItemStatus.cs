/*
 * Holds one item's state by id and raises Updated only when Update sets a different state; until
 * then State is the enum's default value.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
	internal class ItemStatus : IMutableItemStatus
	{
		public event Action Updated;

		private readonly int _id;
		private ItemState _state;

		public int Id
		{
			get { return _id; }
		}

		public ItemState State
		{
			get { return _state; }
		}

		public ItemStatus(int id)
		{
			_id = id;
		}

		public void Update(ItemState state)
		{
			if (_state == state) return;

			_state = state;

			if (Updated != null)
				Updated();
		}
	}
}
