// Stands in for CodeTitans.JSon (JSON library): JSonWriter, writing compact JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace CodeTitans.JSon
{
	/// <summary>
	/// Writes compact JSON text; <see cref="ToString"/> returns what has been written so far.
	/// Commas between items are put in by the writer.
	/// </summary>
	public class JSonWriter : IJSonWriter, IDisposable
	{
		/// <summary>
		/// The text and the open objects and arrays, shared by a writer and the scopes it hands out.
		/// </summary>
		sealed class State
		{
			public readonly StringBuilder Text = new StringBuilder();
			public readonly Stack<Frame> Open = new Stack<Frame>();
			public bool AfterName;
		}

		sealed class Frame
		{
			public bool IsArray;
			public bool HasItems;
		}

		/// <summary>
		/// The scope returned by WriteObject/WriteArray: it writes to the same text and closes its
		/// object or array when disposed.
		/// </summary>
		sealed class Scope : JSonWriter, IJSonWriterObjectItem, IJSonWriterArrayItem
		{
			readonly bool _isArray;
			bool _closed;

			public Scope(State state, bool isArray) : base(state)
			{
				_isArray = isArray;
			}

			public override void Dispose()
			{
				if (_closed)
				{
					return;
				}
				_closed = true;
				if (_isArray)
				{
					WriteArrayEnd();
				}
				else
				{
					WriteObjectEnd();
				}
			}
		}

		readonly State _state;

		public JSonWriter()
		{
			_state = new State();
		}

		JSonWriter(State state)
		{
			_state = state;
		}

		#region Structure

		public void WriteObjectBegin()
		{
			Open(false, '{');
		}

		public void WriteObjectEnd()
		{
			Close(false, '}');
		}

		public void WriteArrayBegin()
		{
			Open(true, '[');
		}

		public void WriteArrayEnd()
		{
			Close(true, ']');
		}

		public IJSonWriterObjectItem WriteObject()
		{
			WriteObjectBegin();
			return new Scope(_state, false);
		}

		public IJSonWriterObjectItem WriteObject(string name)
		{
			WriteMember(name);
			return WriteObject();
		}

		public IJSonWriterArrayItem WriteArray()
		{
			WriteArrayBegin();
			return new Scope(_state, true);
		}

		public IJSonWriterArrayItem WriteArray(string name)
		{
			WriteMember(name);
			return WriteArray();
		}

		#endregion

		#region Members

		public void WriteMember(string name)
		{
			BeforeItem();
			AppendString(name);
			_state.Text.Append(':');
			_state.AfterName = true;
		}

		public void WriteMember(string name, string value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		public void WriteMember(string name, int value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		public void WriteMember(string name, uint value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		public void WriteMember(string name, long value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		public void WriteMember(string name, float value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		public void WriteMember(string name, double value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		public void WriteMember(string name, bool value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		public void WriteMember(string name, DateTime value)
		{
			WriteMember(name);
			WriteValue(value);
		}

		#endregion

		#region Values

		public void WriteValue(string value)
		{
			BeforeItem();
			if (value == null)
			{
				_state.Text.Append("null");
			}
			else
			{
				AppendString(value);
			}
		}

		public void WriteValue(int value)
		{
			AppendRaw(value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteValue(uint value)
		{
			AppendRaw(value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteValue(long value)
		{
			AppendRaw(value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteValue(float value)
		{
			AppendRaw(value.ToString("R", CultureInfo.InvariantCulture));
		}

		public void WriteValue(double value)
		{
			AppendRaw(value.ToString("R", CultureInfo.InvariantCulture));
		}

		public void WriteValue(bool value)
		{
			AppendRaw(value ? "true" : "false");
		}

		/// <summary>
		/// Dates are written as ISO 8601 strings ("o" format), which DateTime.Parse reads back.
		/// </summary>
		public void WriteValue(DateTime value)
		{
			WriteValue(value.ToString("o", CultureInfo.InvariantCulture));
		}

		public void WriteValueDynamic(object value)
		{
			IJSonObject json = value as IJSonObject;
			if (value == null)
			{
				AppendRaw("null");
			}
			else if (json != null)
			{
				WriteJSonObject(json);
			}
			else if (value is string)
			{
				WriteValue((string)value);
			}
			else if (value is bool)
			{
				WriteValue((bool)value);
			}
			else if (value is DateTime)
			{
				WriteValue((DateTime)value);
			}
			else if (value is float || value is double)
			{
				WriteValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
			else if (value.GetType().IsPrimitive || value is decimal)
			{
				AppendRaw(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteValue(value.ToString());
			}
		}

		public void Write(object value)
		{
			IJSonWritable writable = value as IJSonWritable;
			if (writable != null)
			{
				writable.Write(this);
			}
			else if (value == null || value is IJSonObject || value is string || value is DateTime || value is decimal || value.GetType().IsPrimitive)
			{
				WriteValueDynamic(value);
			}
			else
			{
				foreach (PropertyInfo property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.CanRead && property.GetIndexParameters().Length == 0)
					{
						WriteMember(property.Name);
						WriteValueDynamic(property.GetValue(value, null));
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// The writer holds no resources; a scope's Dispose closes its object or array.
		/// </summary>
		public virtual void Dispose()
		{
		}

		public override string ToString()
		{
			return _state.Text.ToString();
		}

		#region Helpers

		void WriteJSonObject(IJSonObject json)
		{
			JSonValue value = json as JSonValue;
			if (json.IsNull)
			{
				AppendRaw("null");
			}
			else if (json.IsArray)
			{
				WriteArrayBegin();
				foreach (IJSonObject item in json.ArrayItems)
				{
					WriteJSonObject(item);
				}
				WriteArrayEnd();
			}
			else if (json.IsEnumerable)
			{
				WriteObjectBegin();
				foreach (KeyValuePair<string, IJSonObject> pair in json.ObjectItems)
				{
					WriteMember(pair.Key);
					WriteJSonObject(pair.Value);
				}
				WriteObjectEnd();
			}
			else if (value != null && value.ValueKind != JSonValue.Kind.String)
			{
				// Numbers and true/false keep their text as it was read.
				AppendRaw(value.StringValue);
			}
			else
			{
				WriteValue(json.StringValue);
			}
		}

		void Open(bool isArray, char bracket)
		{
			BeforeItem();
			_state.Text.Append(bracket);
			_state.Open.Push(new Frame { IsArray = isArray });
		}

		void Close(bool isArray, char bracket)
		{
			if (_state.Open.Count == 0 || _state.Open.Peek().IsArray != isArray)
			{
				throw new InvalidOperationException(string.Format("No open {0} to close", isArray ? "array" : "object"));
			}
			_state.Open.Pop();
			_state.AfterName = false;
			_state.Text.Append(bracket);
		}

		/// <summary>
		/// Puts a comma before every item but the first in its object or array; a value that
		/// follows its member name gets none.
		/// </summary>
		void BeforeItem()
		{
			if (_state.AfterName)
			{
				_state.AfterName = false;
				return;
			}
			if (_state.Open.Count > 0)
			{
				Frame frame = _state.Open.Peek();
				if (frame.HasItems)
				{
					_state.Text.Append(',');
				}
				frame.HasItems = true;
			}
		}

		void AppendRaw(string text)
		{
			BeforeItem();
			_state.Text.Append(text);
		}

		void AppendString(string text)
		{
			StringBuilder sb = _state.Text;
			sb.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"':
						sb.Append("\\\"");
						break;
					case '\\':
						sb.Append("\\\\");
						break;
					case '\n':
						sb.Append("\\n");
						break;
					case '\r':
						sb.Append("\\r");
						break;
					case '\t':
						sb.Append("\\t");
						break;
					default:
						if (c < ' ')
						{
							sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		#endregion
	}
}
