/*
 * Carries the result of opening a box in one album: two item sequences and a duplicate points
 * value, all fixed at construction.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
	internal class OpenedBox : IOpenedBox
	{
		private readonly int _albumId;
		private readonly IEnumerable<IItem> _newItems;
		private readonly IEnumerable<IItem> _allItems;
		private readonly long _additionalDuplicatePoints;

		public OpenedBox(int albumId, IEnumerable<IItem> newItems, IEnumerable<IItem> allItems, long additionalDuplicatePoints)
		{
			_albumId = albumId;
			// The sequences are stored as passed, not copied; if a lazy query is passed, each
			// enumeration of the property runs it again.
			_newItems = newItems;
			_allItems = allItems;
			_additionalDuplicatePoints = additionalDuplicatePoints;
		}

		public int AlbumId
		{
			get { return _albumId; }
		}

		public IEnumerable<IItem> NewItems
		{
			get { return _newItems; }
		}

		public IEnumerable<IItem> AllItems
		{
			get { return _allItems; }
		}

		public long AdditionalDuplicatePoints
		{
			get { return _additionalDuplicatePoints; }
		}
	}
}
