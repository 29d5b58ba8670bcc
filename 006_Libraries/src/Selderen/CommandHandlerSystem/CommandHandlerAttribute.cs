using System;

namespace Selderen.CommandHandlerSystem
{
	/// <summary>
	/// Marks a method as a console command. The command is typed as its group, then its name, then
	/// its arguments; the name is the method's own name where none is given, and a command without a
	/// group is typed by its name alone.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class CommandHandlerAttribute : Attribute
	{
		public string Group { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }
	}
}
