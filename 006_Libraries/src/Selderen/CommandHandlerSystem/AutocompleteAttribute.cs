using System;

namespace Selderen.CommandHandlerSystem
{
	/// <summary>
	/// Names the method that supplies the console's suggestions for one argument of a command. The
	/// method takes no parameters and returns IEnumerable&lt;string&gt;; it may be static or belong to
	/// the object whose command it serves, and may be private.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class AutocompleteAttribute : Attribute
	{
		public AutocompleteAttribute(Type type, string methodName)
		{
			Type = type;
			MethodName = methodName;
		}

		public Type Type { get; private set; }

		public string MethodName { get; private set; }
	}
}
