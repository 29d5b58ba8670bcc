// Stands in for CodeTitans.JSon (JSON library): a parsed JSON value (object, array, string, number, true/false or null).
using System;
using System.Collections.Generic;

namespace CodeTitans.JSon
{
	/// <summary>
	/// A parsed JSON value. Reading a member that is absent throws; a JSON null reads as null
	/// (StringValue, ObjectValue), 0 (numbers) or false.
	/// </summary>
	public interface IJSonObject
	{
		IJSonObject this[string name] { get; }
		IJSonObject this[int index] { get; }

		bool Contains(string name);

		string StringValue { get; }
		int Int32Value { get; }
		uint UInt32Value { get; }
		long Int64Value { get; }
		float SingleValue { get; }
		double DoubleValue { get; }
		bool BooleanValue { get; }
		object ObjectValue { get; }

		bool IsNull { get; }
		bool IsArray { get; }
		/// <summary>True for objects and arrays.</summary>
		bool IsEnumerable { get; }

		/// <summary>Items of an array or members of an object; 0 otherwise.</summary>
		int Count { get; }
		IEnumerable<IJSonObject> ArrayItems { get; }
		IEnumerable<KeyValuePair<string, IJSonObject>> ObjectItems { get; }
		/// <summary>Member names of an object in their order; null for other values.</summary>
		ICollection<string> Names { get; }

		DateTime ToDateTimeValue(JSonDateTimeKind kind);
		T ToObjectValue<T>();

		/// <summary>The JSON text of this value ("c": compact, "i": indented).</summary>
		string ToString(string format);
	}
}
