using System;
using System.Collections.Generic;
using System.Linq;
using Selderen.CommandHandlerSystem;
using Selderen.Console;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Console
{
	[Collection("Engine")]
	public class DebugConsoleTests : IDisposable
	{
		private class TestCommands
		{
			public readonly List<string> Calls = new List<string>();

			private IEnumerable<string> LevelNames()
			{
				return new[] { "gold", "silver" };
			}

			[CommandHandler(Group = "Loyalty", Description = "By level name")]
			private void Level([Autocomplete(typeof(object), "LevelNames")] string level)
			{
				Calls.Add("level " + level);
			}

			[CommandHandler(Group = "Loyalty", Description = "By progress")]
			private void Level(int progress)
			{
				Calls.Add("progress " + progress);
			}

			[CommandHandler(Group = "Console", Name = "Save")]
			public void SaveToFile(string name = "")
			{
				Calls.Add("save [" + name + "]");
			}

			[CommandHandler(Group = "Bonuses")]
			public void Add(long amount, bool notify)
			{
				Calls.Add("add " + amount + " " + notify);
			}

			[CommandHandler(Description = "No group")]
			public void Close()
			{
				Calls.Add("close");
			}

			[CommandHandler(Group = "Test")]
			public void Throw()
			{
				throw new InvalidOperationException("bang");
			}
		}

		private readonly TestCommands _commands = new TestCommands();
		private readonly DebugConsole _console;

		public DebugConsoleTests()
		{
			Engine.Reset();
			PlayerPrefs.DeleteKey(DebugConsole.RecentCommandsKey);
			_console = new GameObject("DebugConsole").AddComponent<DebugConsole>();
			CommandHandlers.RegisterCommandHandlers(_commands);
		}

		public void Dispose()
		{
			CommandHandlers.UnregisterCommandHandlers(_commands);
			UnityEngine.Object.DestroyImmediate(_console.gameObject);
			Engine.Reset();
		}

		private string LastAnswer()
		{
			return _console.LogEntries.Last(entry => entry.Type == LogType.Warning || entry.Type == LogType.Exception).Message;
		}

		[Fact]
		public void TypedLineRunsTheCommandWithItsArgumentsConverted()
		{
			_console.Submit("loyalty level 5");
			_console.Submit("Loyalty Level gold");
			_console.Submit("Console Save \"my session\"");
			_console.Submit("Console Save");
			_console.Submit("Bonuses Add -20 true");
			_console.Submit("Close");

			Assert.Equal(new[] { "progress 5", "level gold", "save [my session]", "save []", "add -20 True", "close" }, _commands.Calls);
			Assert.Contains(_console.LogEntries, entry => entry.Message == "> Loyalty Level gold");
			Assert.Equal("Close", _console.RecentCommands[0]);
			Assert.Contains("Close", PlayerPrefs.GetString(DebugConsole.RecentCommandsKey));
		}

		[Theory]
		[InlineData("Nope", "Unknown command 'Nope'")]
		[InlineData("Loyalty Nope 1", "Unknown command 'Loyalty Nope'")]
		[InlineData("Loyalty Level", "'Loyalty Level' does not take 0 argument(s)")]
		[InlineData("Bonuses Add lots true", "'lots' is not a valid Int64 for argument 'amount'")]
		[InlineData("Bonuses Add 1 maybe", "'maybe' is not a valid Boolean for argument 'notify'")]
		[InlineData("Test Throw", "InvalidOperationException: bang")]
		public void FailuresAreAnsweredInTheLogNotThrown(string line, string answer)
		{
			_console.Submit(line);

			Assert.Contains(answer, LastAnswer());
			Assert.Empty(_commands.Calls);
		}

		[Fact]
		public void UnregisteredCommandsAreGone()
		{
			CommandHandlers.UnregisterCommandHandlers(_commands);

			_console.Submit("Close");

			Assert.Contains("Unknown command 'Close'", LastAnswer());
			Assert.Empty(_commands.Calls);
			Assert.DoesNotContain(CommandHandlers.Commands, command => command.Target == _commands);
		}

		[Fact]
		public void SuggestionsCompleteNamesArgumentsAndRecentCommands()
		{
			Assert.Contains("Loyalty Level", _console.Suggest("loy"));
			Assert.Equal(new[] { "Loyalty Level gold", "Loyalty Level silver" }, _console.Suggest("Loyalty Level "));

			_console.Submit("Loyalty Level 3");
			Assert.Equal("Loyalty Level 3", _console.Suggest("Loyalty Level ")[0]);
		}
	}
}
