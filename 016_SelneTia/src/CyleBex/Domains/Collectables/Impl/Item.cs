/*
 * Joins an item's configuration with its live status: the descriptive fields come from the latest
 * configuration, and State comes from the status object passed in. Status changes are re-raised as
 * StatusUpdated through a handler attached in the constructor. Dispose removes that handler and so
 * ends the link to the status object.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
	internal class Item : IMutableItem
	{
		private IItemConfiguration _itemConfiguration;
		private readonly IItemStatus _itemStatus;

		public Item(IItemStatus itemStatus)
		{
			if (itemStatus == null) throw new ArgumentNullException("itemStatus");

			_itemStatus = itemStatus;

			_itemStatus.Updated += OnStatusUpdated;
		}

		public event Action StatusUpdated;

		public int Id
		{
			// These configuration-backed properties, and ToString, throw NullReferenceException
			// until Update has supplied a configuration.
			get { return _itemConfiguration.Id; }
		}

		public int Rarity
		{
			get
			{
                return _itemConfiguration.PublicRarity; 
			}
		}

		public string Name
		{
			get { return _itemConfiguration.Name; }
		}

		public string Description
		{
			get { return _itemConfiguration.Description; }
		}

		/// <summary>
		/// Any state other than UNCOLLECTED counts as owned, so this is true for more states than
		/// IsShown.
		/// </summary>
		public bool UserHasItem
		{
			get { return State != ItemState.UNCOLLECTED; }
		}

		public bool IsShown
		{
			get { return State == ItemState.SHOWN; }
		}

		public ItemState State
		{
			get { return _itemStatus.State; }
		}

		private void OnStatusUpdated()
		{
			if (StatusUpdated != null)
				StatusUpdated();
		}

		public void Update(IItemConfiguration data)
		{
			// A null configuration is ignored and the previous one is kept.
			if (data == null)
			{
				return;
			}

			_itemConfiguration = data;
		}

		public void Dispose()
		{
			_itemStatus.Updated -= OnStatusUpdated;
		}

		public override string ToString()
		{
			// The doubled braces produce literal braces in the output.
			return string.Format("[Item id: {0}]\n{{\n name: {1}\n rarity: {2}\n description: {3}\n state: {4}\n}}", Id, Name, Rarity, Description, State);
		}
	}
}
