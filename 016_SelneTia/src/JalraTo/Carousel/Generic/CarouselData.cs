/*
 * Keeps a carousel's slots and the mediators that group them in two lists, and hands out array
 * copies of each through Slots and SlotMediators. Adding only appends and sets a change flag.
 * Removing a slot first detaches it from every mediator, then drops it from the list and destroys
 * its GameObject. ClearAll destroys the GameObjects of all mediators and slots and empties both
 * lists. Lookups by tile or by index range walk the slot list in insertion order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace SelneTia.JalraTo.Carousel.Generic
{
	public class CarouselData<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> where CarouselSlotMediatorType : CarouselSlotMediator<CarouselSlotType, CaroselTileType> where CarouselSlotType : CarouselSlot<CaroselTileType> where CaroselTileType : ICarouselTile
	{
		private bool _dataChanged;

		private bool _mediatorsChanged;

		private List<CarouselSlotMediatorType> _mediators = new List<CarouselSlotMediatorType>();

		private List<CarouselSlotType> _slotsList = new List<CarouselSlotType>();

		private CarouselSlotType[] _slots;

		private CarouselSlotMediatorType[] _slotMediators;

		public CarouselSlotType[] Slots
		{
			get
			{
				// The array is rebuilt when the change flag is set, when none exists yet, or when
				// its length no longer matches the list; otherwise callers get the cached array.
				if (_dataChanged || _slots == null || _slots.Length != _slotsList.Count)
				{
					_slots = _slotsList.ToArray();
				}
				return _slots;
			}
		}

		public bool MediatorExist<Z, U>(U[] slots) where Z : CarouselSlotMediatorType where U : CarouselSlotType
		{
			foreach (var mediator in _mediators)
			{
				// A match needs the mediator's runtime type to be Z and its slot set to equal the
				// given array, in any order.
				if (mediator is Z && mediator.Contains(slots))
				{
					return true;
				}
			}
			return false;
		}

		public CarouselSlotMediatorType[] SlotMediators
		{
			get
			{
				if (_mediatorsChanged || _slotMediators == null || _slotMediators.Length != _mediators.Count)
				{
					_slotMediators = _mediators.ToArray();
				}
				return _slotMediators;
			}
		}

		public void Add(CarouselSlotType slot)
		{
			_dataChanged = true;
			_slotsList.Add(slot);
		}

		public void Add(CarouselSlotMediatorType mediator)
		{
			_mediatorsChanged = true;
			_mediators.Add(mediator);
		}

		private void RemoveSlotFromMediators(CarouselSlotType slot)
		{
			for (var i = 0; i < _mediators.Count; i++)
			{
				_mediators[i].RemoveSlot(slot);
			}
		}

		public void Remove(CarouselSlotType slot)
		{
			if (slot != null && _slotsList.Contains(slot))
			{
				// Mediators are told first, so a mediator left with no slots destroys its own
				// GameObject before the slot's object goes.
				RemoveSlotFromMediators(slot);
				_dataChanged = true;
				_slotsList.Remove(slot);
				if (slot.gameObject != null)
				{
					UnityEngine.Object.Destroy(slot.gameObject);
				}
			}
		}

		public void ClearAll()
		{
			foreach (var mediator in _mediators)
			{
				if (mediator != null && mediator.GameObject != null)
				{
					UnityEngine.Object.Destroy(mediator.GameObject);
				}
			}
			_mediators.Clear();
			_mediatorsChanged = true;
			foreach (var slot in _slotsList)
			{
				if (slot != null && slot.gameObject != null)
				{
					UnityEngine.Object.Destroy(slot.gameObject);
				}
			}
			_slotsList.Clear();
			_dataChanged = true;
		}

		public int GetSlotIndex(CaroselTileType tile)
		{
			// Returns the insertion-order position of the first slot holding the tile, or -1 when
			// no slot holds it.
			for (var i = 0; i < _slotsList.Count; i++)
			{
				if (_slotsList[i].ContainsTile(tile))
				{
					return i;
				}
			}
			return -1;
		}

		public CarouselSlotType[] GetSlots(int startIndex, int num)
		{
			var result = new List<CarouselSlotType>();
			// This is the exclusive end of the copy, clamped to the list size: with 5 slots,
			// GetSlots(3, 4) copies only indices 3 and 4.
			var start = Mathf.Min(startIndex + num, _slotsList.Count);
			for (var i = startIndex; i < start; i++)
			{
				result.Add(_slotsList[i]);
			}
			return result.ToArray();
		}
	}
}
