/*
 * Mutable analytics event record that is serialisable through the CodeTitans JSON interface. It
 * holds a timestamp, location, action and item details, the argument type with its change and new
 * value as longs, and device and network strings.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
	public interface IEventData : IJSonSerializable
	{
		DateTime Timestamp { get; set; }

		string Location { get; set; }

		string ActionType { get; set; }

		string ItemType { get; set; }

		string ItemId { get; set; }

		string ArgumentType { get; set; }

		long ArgumentChange { get; set; }

		long ArgumentNewValue { get; set; }

		string DeviceOs { get; set; }

		string Network { get; set; }

		string DeviceHighLevel { get; set; }
	}
}
