using System;

namespace Selderen.CommandHandlerSystem
{
	/// <summary>
	/// The answer to one typed line: whether a command ran, and the message for the console when it
	/// did not (unknown command, wrong number of arguments, an argument that does not convert) or when
	/// the command itself threw.
	/// </summary>
	public class CommandResult
	{
		public CommandResult(Command command, bool succeeded, string message, Exception exception)
		{
			Command = command;
			Succeeded = succeeded;
			Message = message;
			Exception = exception;
		}

		/// <summary>
		/// The command that was found, or null when none was.
		/// </summary>
		public Command Command { get; private set; }

		public bool Succeeded { get; private set; }

		public string Message { get; private set; }

		/// <summary>
		/// What the command threw, when it was run and failed.
		/// </summary>
		public Exception Exception { get; private set; }
	}
}
