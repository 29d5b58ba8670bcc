using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Infrastructure.Faye
{
	/// <summary>
	/// This event argument class is used by Faye Client to pass on additional values
	/// </summary>
	public class JsonEventArg : EventArgs
	{
		/// <summary>
		/// Constructor for the argument
		/// </summary>
		/// <param name="obj">Additional info</param>
		public JsonEventArg( IJSonObject obj )
		{
			Value = obj;
		}

		/// <summary>
		/// Extended information by the server about the event that occurred
		/// </summary>
		public IJSonObject Value { get; private set; }
	}
}
