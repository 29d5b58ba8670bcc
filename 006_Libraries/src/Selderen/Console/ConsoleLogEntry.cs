using System;
using UnityEngine;

namespace Selderen.Console
{
	/// <summary>
	/// One line of the console's log: a Unity log message, or a line typed into the console.
	/// </summary>
	public class ConsoleLogEntry
	{
		public ConsoleLogEntry(string message, string stackTrace, LogType type)
		{
			Message = message;
			StackTrace = stackTrace;
			Type = type;
			Time = DateTime.Now;
		}

		public string Message { get; private set; }

		public string StackTrace { get; private set; }

		public LogType Type { get; private set; }

		public DateTime Time { get; private set; }
	}
}
