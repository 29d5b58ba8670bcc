/*
 * A slot MonoBehaviour that holds an ordered list of tiles and passes visibility, dirty state,
 * initialization and status updates on to each of them. Its size is taken from its first tile, and
 * it carries a path Point that is set from outside.
 */
using UnityEngine;
using System.Collections.Generic;
using SelneTia.JalraTo.Geometry;

namespace SelneTia.JalraTo.Carousel.Generic
{
	public class CarouselSlot<CaroselTileType> : MonoBehaviour where CaroselTileType : ICarouselTile
	{
		public bool NoInterpolation = true;

		private bool _isVisible;

		private RectTransform _transform;

		private Point _point;

		public bool Visible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				// The setter pushes the value to every tile, but the getter only returns the last
				// value set, not the tiles' own state.
				_isVisible = value;
				for (int i = 0; i < _items.Count; i++)
				{
					var item = _items[i];
					item.Visible = value;
				}
			}
		}

		public bool IsDirty
		{
			get
			{
				// The slot is dirty when any tile is dirty; an empty slot reads as clean.
				for (int i = 0; i < _items.Count; i++)
				{
					if (_items[i].IsDirty)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				for (int i = 0; i < _items.Count; i++)
				{
					var item = _items[i];
					item.IsDirty = value;
				}
			}
		}

		public void ActivateVisibility(bool value)
		{
			for (var i = 0; i < _items.Count; i++)
			{
				_items[i].ActivateVisibility(value);
			}
		}

		public int TileWidth
		{
			get
			{
				// Size comes from the first tile alone; an empty slot reports 0.
				if (_items.Count > 0)
				{
					return _items[0].Width;
				}
				return 0;
			}
		}

		public int TileHeight
		{
			get
			{
				if (_items.Count > 0)
				{
					return _items[0].Height;
				}
				return 0;
			}
		}

		public RectTransform Transform
		{
			get
			{
				if (_transform == null)
				{
					_transform = GetComponent<RectTransform>();
				}
				return _transform;
			}
		}

		public Point Point
		{
			get
			{
				return _point;
			}
			set
			{
				_point = value;
			}
		}

		private List<CaroselTileType> _items = new List<CaroselTileType>();

		private CaroselTileType[] _itemsArray;

		public CaroselTileType[] Items
		{
			get
			{
				// Built from the tile list on the first read and returned unchanged on later
				// reads.
				if (_itemsArray == null)
				{
					_itemsArray = _items.ToArray();
				}
				return _itemsArray;
			}
		}

		public void Deinitialize()
		{
			for (int i = 0; i < _items.Count; i++)
			{
				_items[i].Deinitialize();
			}
		}

		public void Initialize()
		{
			for (int i = 0; i < _items.Count; i++)
			{
				var item = _items[i];
				item.Initialize();
				// Tiles are hidden right after initializing, so they stay invisible until Visible
				// is set.
				item.Visible = false;
			}
		}

		public bool ContainsTile(CaroselTileType tile)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				var c = _items[i];
				// Compares by reference identity rather than by Equals.
				if ((object)c == (object)tile)
				{
					return true;
				}
			}
			return false;
		}

		public void UpdateStatus()
		{
			for (int i = 0; i < _items.Count; i++)
			{
				_items[i].UpdateStatus();
			}
		}

		public void Add(CaroselTileType tile)
		{
			_items.Add(tile);
		}

		public void Remove(CaroselTileType tile)
		{
			if (_items.Contains(tile))
			{
				_items.Remove(tile);
			}
		}

		public void ClearAll()
		{
			_items.Clear();
		}
	}
}
