// Stands in for CodeTitans.JSon (JSON library): the interfaces that objects read and written by hand implement.
namespace CodeTitans.JSon
{
	/// <summary>
	/// An object that fills itself from a parsed JSON value.
	/// </summary>
	public interface IJSonReadable
	{
		void Read(IJSonObject input);
	}

	/// <summary>
	/// An object that writes its own members to a writer.
	/// </summary>
	public interface IJSonWritable
	{
		void Write(IJSonWriter output);
	}

	/// <summary>
	/// An object that both reads and writes itself.
	/// </summary>
	public interface IJSonSerializable : IJSonReadable, IJSonWritable
	{
	}

	/// <summary>
	/// How a number is turned into a date by <see cref="IJSonObject.ToDateTimeValue"/>.
	/// </summary>
	public enum JSonDateTimeKind
	{
		/// <summary>.NET ticks (100 ns units since 1 January 0001).</summary>
		Ticks,
		/// <summary>Seconds since 1 January 1970 UTC.</summary>
		UnixEpochSeconds,
		/// <summary>Milliseconds since 1 January 1970 UTC.</summary>
		UnixEpochMilliseconds
	}
}
