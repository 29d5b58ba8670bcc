using System;
using System.Collections.Generic;
using Selderen.CommandHandlerSystem;

namespace Selderen.Console
{
	/// <summary>
	/// The suggestions shown under the console's input: the recent commands that start with what is
	/// typed, then the command names and argument values that complete it. They are laid out again
	/// only when the input changes or a relayout is forced (after a command ran, or the recent
	/// commands were cleared).
	/// </summary>
	public class ConsoleSuggestions
	{
		private readonly DebugConsole _console;
		private readonly List<string> _items = new List<string>();
		private string _input;
		private bool _relayout = true;

		public ConsoleSuggestions(DebugConsole console)
		{
			_console = console;
		}

		public IList<string> Items
		{
			get { return _items.AsReadOnly(); }
		}

		public void ForceRelayoutNextUpdate()
		{
			_relayout = true;
		}

		public void Update(string input)
		{
			input = input ?? string.Empty;
			if (!_relayout && input == _input)
			{
				return;
			}
			_relayout = false;
			_input = input;

			_items.Clear();
			foreach (string command in _console.RecentCommands)
			{
				if (command.StartsWith(input, StringComparison.OrdinalIgnoreCase))
				{
					_items.Add(command);
				}
			}
			foreach (string suggestion in CommandHandlers.GetSuggestions(input))
			{
				if (!_items.Contains(suggestion))
				{
					_items.Add(suggestion);
				}
			}
		}
	}
}
