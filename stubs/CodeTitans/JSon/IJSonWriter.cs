// Stands in for CodeTitans.JSon (JSON library): the writer interface and the disposable scopes it hands out.
using System;

namespace CodeTitans.JSon
{
	/// <summary>
	/// Writes JSON text item by item. <c>WriteMember(name)</c> writes only the name, and the next
	/// value, object or array written becomes its value.
	/// </summary>
	public interface IJSonWriter
	{
		void WriteObjectBegin();
		void WriteObjectEnd();
		void WriteArrayBegin();
		void WriteArrayEnd();

		/// <summary>Opens an object; disposing the returned scope closes it.</summary>
		IJSonWriterObjectItem WriteObject();
		/// <summary>Opens an object as the value of the member <paramref name="name"/>.</summary>
		IJSonWriterObjectItem WriteObject(string name);
		/// <summary>Opens an array; disposing the returned scope closes it.</summary>
		IJSonWriterArrayItem WriteArray();
		IJSonWriterArrayItem WriteArray(string name);

		void WriteMember(string name);
		void WriteMember(string name, string value);
		void WriteMember(string name, int value);
		void WriteMember(string name, uint value);
		void WriteMember(string name, long value);
		void WriteMember(string name, float value);
		void WriteMember(string name, double value);
		void WriteMember(string name, bool value);
		void WriteMember(string name, DateTime value);

		void WriteValue(string value);
		void WriteValue(int value);
		void WriteValue(uint value);
		void WriteValue(long value);
		void WriteValue(float value);
		void WriteValue(double value);
		void WriteValue(bool value);
		void WriteValue(DateTime value);

		/// <summary>
		/// Writes a value of any kind: null, a string, number, boolean or date, or a parsed
		/// <see cref="IJSonObject"/> with everything inside it.
		/// </summary>
		void WriteValueDynamic(object value);

		/// <summary>
		/// An <see cref="IJSonWritable"/> writes its own members here; a parsed
		/// <see cref="IJSonObject"/>, null, a string, number, boolean or date is written as a value;
		/// any other object adds its public properties as members.
		/// </summary>
		void Write(object value);
	}

	/// <summary>
	/// An object opened by <see cref="IJSonWriter.WriteObject()"/>; Dispose closes it.
	/// </summary>
	public interface IJSonWriterObjectItem : IJSonWriter, IDisposable
	{
	}

	/// <summary>
	/// An array opened by <see cref="IJSonWriter.WriteArray()"/>; Dispose closes it.
	/// </summary>
	public interface IJSonWriterArrayItem : IJSonWriter, IDisposable
	{
	}
}
