using System;
using System.IO;
using System.Linq;
using Selderen.CommandHandlerSystem;
using Selderen.Console;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Debugging.Commands;
using UnityEngine;
using UnityEngine.Core;
using Xunit;

namespace SelneTia.Tests.Console
{
	/// <summary>
	/// The console runs the program's own debug commands, registered by DebugCommandRegister as the
	/// main scene wakes it.
	/// </summary>
	[Collection("Engine")]
	public class DebugConsoleTests : IDisposable
	{
		private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N"));
		private readonly DebugCommandRegister _register;

		public DebugConsoleTests()
		{
			Engine.Reset();
			// Commands registered by scenes of earlier tests (Engine.Reset drops objects without
			// destroying them) are forgotten, as a new process would start without them.
			foreach (object handler in CommandHandlers.Commands.Select(command => command.Target).Distinct().ToList())
			{
				CommandHandlers.UnregisterCommandHandlers(handler);
			}
			Directory.CreateDirectory(_dataPath);
			Application.persistentDataPath = _dataPath;
			PlayerPrefs.DeleteKey(DebugConsole.RecentCommandsKey);
			new GameObject("DebugConsole").AddComponent<DebugConsole>();
			_register = new GameObject("DebugCommands").AddComponent<DebugCommandRegister>();
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_register.gameObject);
			Engine.Reset();
			Directory.Delete(_dataPath, true);
		}

		private static string LastAnswer()
		{
			return DebugConsole.Instance.LogEntries.Last(entry => entry.Type == LogType.Warning || entry.Type == LogType.Exception).Message;
		}

		[Fact]
		public void TypedLineRunsTheCommand()
		{
			DebugConsole.IsVisible = true;

			DebugConsole.Instance.Submit("Console SaveToFile \"my session\"");
			DebugConsole.Instance.Submit("console closedebugconsole");

			string saved = File.ReadAllText(Path.Combine(_dataPath, "my session-log.html"));
			Assert.Contains("&gt; Console SaveToFile &quot;my session&quot;", saved);
			Assert.False(DebugConsole.IsVisible);
			Assert.Equal("console closedebugconsole", DebugConsole.Instance.RecentCommands[0]);
		}

		[Theory]
		[InlineData("Console Nope", "Unknown command 'Console Nope'")]
		[InlineData("Console CloseDebugConsole now", "'Console CloseDebugConsole' does not take 1 argument(s)")]
		[InlineData("Game UnlockGame five", "'five' is not a valid Int32 for argument 'gameId'")]
		public void FailuresAreAnsweredInTheLogNotThrown(string line, string answer)
		{
			DebugConsole.Instance.Submit(line);

			Assert.Contains(answer, LastAnswer());
		}

		[Fact]
		public void CommandsLeaveWithTheRegister()
		{
			UnityEngine.Object.DestroyImmediate(_register.gameObject);

			DebugConsole.Instance.Submit("Console CloseDebugConsole");

			Assert.Contains("Unknown command 'Console'", LastAnswer());
			Assert.DoesNotContain(CommandHandlers.Commands, command => command.Target is DebugConsoleDebugCommand);
		}
	}
}
