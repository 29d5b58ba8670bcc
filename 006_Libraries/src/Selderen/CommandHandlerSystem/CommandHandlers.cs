using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Selderen.CommandHandlerSystem
{
	/// <summary>
	/// The console's commands. Registering an object adds every method of it marked CommandHandler
	/// (private ones and those of its base classes too); unregistering the same object removes them.
	/// A typed line is split into group, name and arguments and runs the command it names.
	/// </summary>
	public static class CommandHandlers
	{
		private const BindingFlags DeclaredMethods = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly List<Command> _commands = new List<Command>();

		public static ReadOnlyCollection<Command> Commands
		{
			get { return _commands.AsReadOnly(); }
		}

		public static void RegisterCommandHandlers(object handler)
		{
			var seen = new HashSet<MethodInfo>();
			for (Type type = handler.GetType(); type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(DeclaredMethods))
				{
					// An override is taken once, from the most derived class that declares it.
					if (!seen.Add(method.GetBaseDefinition()))
					{
						continue;
					}

					var attribute = (CommandHandlerAttribute) Attribute.GetCustomAttribute(method, typeof(CommandHandlerAttribute), true);
					if (attribute != null)
					{
						_commands.Add(new Command(handler, method, attribute));
					}
				}
			}
		}

		public static void UnregisterCommandHandlers(object handler)
		{
			_commands.RemoveAll(command => ReferenceEquals(command.Target, handler));
		}

		/// <summary>
		/// Runs a typed line. Group and name match without regard to case. Where several commands
		/// carry the name (overloads), the first that takes the number of arguments given and converts
		/// them all is run. Every failure is answered in the result, never thrown.
		/// </summary>
		public static CommandResult Execute(string line)
		{
			List<string> words = CommandLine.Split(line);
			if (words.Count == 0)
			{
				return new CommandResult(null, true, null, null);
			}

			int nameLength;
			List<Command> named = Find(words, out nameLength);
			if (named.Count == 0)
			{
				string typed = IsGroup(words[0]) && words.Count > 1 ? words[0] + " " + words[1] : words[0];
				return new CommandResult(null, false, string.Format("Unknown command '{0}'", typed), null);
			}

			List<string> arguments = words.Skip(nameLength).ToList();
			List<Command> fitting = named.Where(command => command.Takes(arguments.Count)).OrderBy(command => command.StringParameterCount(arguments.Count)).ToList();
			if (fitting.Count == 0)
			{
				return new CommandResult(named[0], false, string.Format("'{0}' does not take {1} argument(s). Usage: {2}", named[0].FullName, arguments.Count, Usages(named)), null);
			}

			string firstError = null;
			foreach (Command command in fitting)
			{
				object[] values;
				string error;
				if (!command.TryConvertArguments(arguments, out values, out error))
				{
					firstError = firstError ?? error;
					continue;
				}

				try
				{
					command.Invoke(values);
				}
				catch (TargetInvocationException exception)
				{
					Exception thrown = exception.InnerException ?? exception;
					return new CommandResult(command, false, string.Format("'{0}' failed: {1}", command.FullName, thrown.Message), thrown);
				}
				return new CommandResult(command, true, null, null);
			}
			return new CommandResult(fitting[0], false, string.Format("{0}. Usage: {1}", firstError, Usages(fitting)), null);
		}

		/// <summary>
		/// Whole lines that complete what has been typed so far: command names while the name is being
		/// typed, then the values of the argument being typed where it has an Autocomplete source.
		/// </summary>
		public static List<string> GetSuggestions(string input)
		{
			bool endsWithSeparator;
			List<string> words = CommandLine.Split(input, out endsWithSeparator);
			string partial = endsWithSeparator ? string.Empty : words[words.Count - 1];
			List<string> complete = endsWithSeparator ? words : words.Take(words.Count - 1).ToList();

			var typed = new List<string>(complete);
			typed.Add(partial);
			string typedName = string.Join(" ", typed.ToArray()).TrimStart();

			var suggestions = _commands.Select(command => command.FullName)
				.Where(fullName => fullName.StartsWith(typedName, StringComparison.OrdinalIgnoreCase))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.OrderBy(fullName => fullName, StringComparer.OrdinalIgnoreCase)
				.ToList();

			int nameLength;
			List<Command> named = Find(complete, out nameLength);
			int argumentIndex = complete.Count - nameLength;
			foreach (Command command in named)
			{
				foreach (string value in command.GetArgumentSuggestions(argumentIndex))
				{
					if (value.StartsWith(partial, StringComparison.OrdinalIgnoreCase))
					{
						var line = new List<string>(complete);
						line.Add(value);
						string suggestion = CommandLine.Join(line);
						if (!suggestions.Contains(suggestion))
						{
							suggestions.Add(suggestion);
						}
					}
				}
			}
			return suggestions;
		}

		/// <summary>
		/// The commands named by the first words: "Group Name", or failing that a command without a
		/// group named by the first word. nameLength is how many words the name took.
		/// </summary>
		private static List<Command> Find(IList<string> words, out int nameLength)
		{
			nameLength = 2;
			if (words.Count >= 2)
			{
				List<Command> grouped = _commands.Where(command => command.IsNamed(words[0], words[1])).ToList();
				if (grouped.Count > 0)
				{
					return grouped;
				}
			}

			nameLength = 1;
			if (words.Count >= 1)
			{
				return _commands.Where(command => command.IsNamed(string.Empty, words[0])).ToList();
			}
			return new List<Command>();
		}

		private static bool IsGroup(string word)
		{
			return _commands.Any(command => command.Group.Length > 0 && string.Equals(command.Group, word, StringComparison.OrdinalIgnoreCase));
		}

		private static string Usages(IEnumerable<Command> commands)
		{
			return string.Join(" | ", commands.Select(command => command.Usage).ToArray());
		}
	}
}
