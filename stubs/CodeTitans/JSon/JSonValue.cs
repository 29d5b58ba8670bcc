// Stands in for CodeTitans.JSon (JSON library): the value tree that JSonReader builds.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CodeTitans.JSon
{
	/// <summary>
	/// One node of a parsed JSON text. Numbers keep their text, so they are read back without
	/// loss in any numeric type; strings holding numbers or true/false read as those too.
	/// </summary>
	internal sealed class JSonValue : IJSonObject
	{
		internal enum Kind
		{
			Null,
			String,
			Number,
			Boolean,
			Object,
			Array
		}

		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		readonly Kind _kind;
		readonly string _text;
		readonly List<IJSonObject> _items;
		readonly List<string> _names;
		readonly Dictionary<string, IJSonObject> _members;

		JSonValue(Kind kind, string text)
		{
			_kind = kind;
			_text = text;
			if (kind == Kind.Array)
			{
				_items = new List<IJSonObject>();
			}
			else if (kind == Kind.Object)
			{
				_names = new List<string>();
				_members = new Dictionary<string, IJSonObject>();
			}
		}

		#region Creation

		internal static JSonValue Null()
		{
			return new JSonValue(Kind.Null, null);
		}

		internal static JSonValue String(string text)
		{
			return new JSonValue(Kind.String, text);
		}

		internal static JSonValue Number(string text)
		{
			return new JSonValue(Kind.Number, text);
		}

		internal static JSonValue Boolean(bool value)
		{
			return new JSonValue(Kind.Boolean, value ? "true" : "false");
		}

		internal static JSonValue Object()
		{
			return new JSonValue(Kind.Object, null);
		}

		internal static JSonValue Array()
		{
			return new JSonValue(Kind.Array, null);
		}

		internal void Add(IJSonObject item)
		{
			_items.Add(item);
		}

		/// <summary>
		/// A name given twice keeps its first place and the later value.
		/// </summary>
		internal void Add(string name, IJSonObject value)
		{
			if (!_members.ContainsKey(name))
			{
				_names.Add(name);
			}
			_members[name] = value;
		}

		internal Kind ValueKind
		{
			get { return _kind; }
		}

		#endregion

		#region IJSonObject

		public IJSonObject this[string name]
		{
			get
			{
				IJSonObject value;
				if (_kind != Kind.Object)
				{
					throw new InvalidOperationException(string.Format("JSON {0} has no member \"{1}\"", _kind, name));
				}
				if (!_members.TryGetValue(name, out value))
				{
					throw new KeyNotFoundException(string.Format("JSON object has no member \"{0}\"", name));
				}
				return value;
			}
		}

		public IJSonObject this[int index]
		{
			get
			{
				if (_kind != Kind.Array)
				{
					throw new InvalidOperationException(string.Format("JSON {0} has no items", _kind));
				}
				return _items[index];
			}
		}

		public bool Contains(string name)
		{
			return _kind == Kind.Object && _members.ContainsKey(name);
		}

		public string StringValue
		{
			get
			{
				switch (_kind)
				{
					case Kind.Null:
						return null;
					case Kind.Object:
					case Kind.Array:
						return ToString();
					default:
						return _text;
				}
			}
		}

		public int Int32Value
		{
			get
			{
				int value;
				string text = NumberText();
				return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int)ParseDouble(text);
			}
		}

		public uint UInt32Value
		{
			get
			{
				uint value;
				string text = NumberText();
				return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (uint)ParseDouble(text);
			}
		}

		public long Int64Value
		{
			get
			{
				long value;
				string text = NumberText();
				return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (long)ParseDouble(text);
			}
		}

		public float SingleValue
		{
			get { return (float)ParseDouble(NumberText()); }
		}

		public double DoubleValue
		{
			get { return ParseDouble(NumberText()); }
		}

		public bool BooleanValue
		{
			get
			{
				bool value;
				switch (_kind)
				{
					case Kind.Null:
						return false;
					case Kind.Boolean:
						return _text == "true";
					case Kind.String:
						if (bool.TryParse(_text, out value))
						{
							return value;
						}
						return ParseDouble(_text) != 0;
					case Kind.Number:
						return ParseDouble(_text) != 0;
					default:
						throw new InvalidOperationException(string.Format("JSON {0} is not a boolean", _kind));
				}
			}
		}

		public object ObjectValue
		{
			get
			{
				int intValue;
				long longValue;
				switch (_kind)
				{
					case Kind.Null:
						return null;
					case Kind.String:
						return _text;
					case Kind.Boolean:
						return _text == "true";
					case Kind.Number:
						if (int.TryParse(_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
						{
							return intValue;
						}
						if (long.TryParse(_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
						{
							return longValue;
						}
						return ParseDouble(_text);
					default:
						return this;
				}
			}
		}

		public bool IsNull
		{
			get { return _kind == Kind.Null; }
		}

		public bool IsArray
		{
			get { return _kind == Kind.Array; }
		}

		public bool IsEnumerable
		{
			get { return _kind == Kind.Array || _kind == Kind.Object; }
		}

		public int Count
		{
			get
			{
				if (_kind == Kind.Array)
				{
					return _items.Count;
				}
				return _kind == Kind.Object ? _names.Count : 0;
			}
		}

		public IEnumerable<IJSonObject> ArrayItems
		{
			get
			{
				if (_kind != Kind.Array)
				{
					throw new InvalidOperationException(string.Format("JSON {0} is not an array", _kind));
				}
				return _items;
			}
		}

		public IEnumerable<KeyValuePair<string, IJSonObject>> ObjectItems
		{
			get
			{
				if (_kind != Kind.Object)
				{
					throw new InvalidOperationException(string.Format("JSON {0} is not an object", _kind));
				}
				var pairs = new List<KeyValuePair<string, IJSonObject>>(_names.Count);
				foreach (string name in _names)
				{
					pairs.Add(new KeyValuePair<string, IJSonObject>(name, _members[name]));
				}
				return pairs;
			}
		}

		public ICollection<string> Names
		{
			get { return _kind == Kind.Object ? _names.AsReadOnly() : null; }
		}

		public DateTime ToDateTimeValue(JSonDateTimeKind kind)
		{
			switch (kind)
			{
				case JSonDateTimeKind.Ticks:
					return new DateTime(Int64Value, DateTimeKind.Utc);
				case JSonDateTimeKind.UnixEpochSeconds:
					return Epoch.AddSeconds(DoubleValue);
				default:
					return Epoch.AddMilliseconds(DoubleValue);
			}
		}

		public T ToObjectValue<T>()
		{
			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			object value;

			if (_kind == Kind.Null)
			{
				return default(T);
			}
			if (type == typeof(string))
				value = StringValue;
			else if (type == typeof(int))
				value = Int32Value;
			else if (type == typeof(long))
				value = Int64Value;
			else if (type == typeof(float))
				value = SingleValue;
			else if (type == typeof(double))
				value = DoubleValue;
			else if (type == typeof(bool))
				value = BooleanValue;
			else
				value = Convert.ChangeType(ObjectValue, type, CultureInfo.InvariantCulture);
			return (T)value;
		}

		public string ToString(string format)
		{
			return ToString();
		}

		#endregion

		public override string ToString()
		{
			var writer = new JSonWriter();
			writer.WriteValueDynamic(this);
			return writer.ToString();
		}

		string NumberText()
		{
			switch (_kind)
			{
				case Kind.Null:
					return "0";
				case Kind.Boolean:
					return _text == "true" ? "1" : "0";
				case Kind.Object:
				case Kind.Array:
					throw new InvalidOperationException(string.Format("JSON {0} is not a number", _kind));
				default:
					return _text.Trim();
			}
		}

		static double ParseDouble(string text)
		{
			return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
