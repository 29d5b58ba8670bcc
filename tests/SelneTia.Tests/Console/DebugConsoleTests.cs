/*
 * Runs the debug console end to end against the program's own commands. The constructor resets the
 * engine and process statics, points the persistent data path at a fresh temporary folder and
 * clears the saved recent-command list. It then creates the console, a locator holding an
 * ErrorModel, and the command register, in that order. Tests submit lines through
 * DebugConsole.Instance.Submit and check the file written, console visibility, log entries or a
 * filtering log target. Dispose tears the objects down and repeats the resets, so tests in the
 * shared "Engine" collection start from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selderen.CommandHandlerSystem;
using Selderen.Console;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Debugging.Commands;
using SelneTia.Framework.Debugging.Commands.Models;
using SelneTia.Framework.Mvp;
using SelneTia.Tests.Framework;
using UnityEngine;
using UnityEngine.Core;
using Xunit;
using ErrorModel = SelneTia.Framework.Mvp.Models.Errors.Impl.ErrorModel;

namespace SelneTia.Tests.Console
{
	/// <summary>
	/// The console runs the program's own debug commands, registered by DebugCommandRegister as the
	/// main scene wakes it.
	/// </summary>
	[Collection("Engine")]
	public class DebugConsoleTests : IDisposable
	{
		/// <summary>
		/// Keeps its ErrorModel in a public field, so a test can change the very instance that
		/// commands reach through the locator.
		/// </summary>
		private class Locator : ModelLocator
		{
			public readonly ErrorModel Errors = new ErrorModel();

			protected override void CreateModels()
			{
				AddModel(Errors);
			}
		}

		/// <summary>
		/// Records only messages whose source equals the command type's Name string. Equals
		/// compares against that string, so a source passed as the Type object itself would not
		/// match.
		/// </summary>
		private class SourceLines : ILogTarget
		{
			public readonly List<string> Lines = new List<string>();

			public void Log(string message, LogLevel logLevel, object source = null, long timestamp = 0)
			{
				// The logger is shared by every test: only the command's own lines are kept.
				if (Equals(source, typeof(ErrorModelDebugCommand).Name))
				{
					Lines.Add(message);
				}
			}
		}

		/// <summary>
		/// A GUID in "N" format gives each test instance its own folder, so Dispose can delete it
		/// recursively without touching another run's files.
		/// </summary>
		private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N"));
		private readonly Locator _locator;
		private readonly DebugCommandRegister _register;

		public DebugConsoleTests()
		{
			Engine.Reset();
			ProcessStatics.Forget();
			Directory.CreateDirectory(_dataPath);
			Application.persistentDataPath = _dataPath;
			// Clearing the stored history lets RecentCommands[0] in TypedLineRunsTheCommand be the
			// line that test submitted.
			PlayerPrefs.DeleteKey(DebugConsole.RecentCommandsKey);
			new GameObject("DebugConsole").AddComponent<DebugConsole>();
			// The scene's locator is there before the register wakes, as in the main scene.
			_locator = new GameObject("Models").AddComponent<Locator>();
			_locator.SetCoreTechContext(Statics.NoContext);
			_register = new GameObject("DebugCommands").AddComponent<DebugCommandRegister>();
		}

		public void Dispose()
		{
			// Destroyed in the reverse of creation order; destroying the register is what removes
			// its commands (see CommandsLeaveWithTheRegister).
			UnityEngine.Object.DestroyImmediate(_register.gameObject);
			UnityEngine.Object.DestroyImmediate(_locator.gameObject);
			Engine.Reset();
			ProcessStatics.Forget();
			Directory.Delete(_dataPath, true);
		}

		/// <summary>
		/// Failures are expected as Warning or Exception entries, and the newest one is returned.
		/// Last throws when there is none, so a line that logs no answer fails the test there.
		/// </summary>
		private static string LastAnswer()
		{
			return DebugConsole.Instance.LogEntries.Last(entry => entry.Type == LogType.Warning || entry.Type == LogType.Exception).Message;
		}

		[Fact]
		public void TypedLineRunsTheCommand()
		{
			DebugConsole.IsVisible = true;

			// The quoted argument with a space arrives as one argument. The file is named from it
			// plus "-log.html", and the echoed line is HTML-escaped in the saved log.
			DebugConsole.Instance.Submit("Console SaveToFile \"my session\"");
			// Group and command names match regardless of case, as this lowercase line still
			// closes the console.
			DebugConsole.Instance.Submit("console closedebugconsole");

			string saved = File.ReadAllText(Path.Combine(_dataPath, "my session-log.html"));
			Assert.Contains("&gt; Console SaveToFile &quot;my session&quot;", saved);
			Assert.False(DebugConsole.IsVisible);
			// RecentCommands holds the newest line first.
			Assert.Equal("console closedebugconsole", DebugConsole.Instance.RecentCommands[0]);
		}

		[Fact]
		public void CommandFindsItsModelThroughTheScenesLocator()
		{
			// DebugCommandRegister hands each command the scene's locator as it wakes.
			var log = new SourceLines();
			Logger.Instance.AddLogTarget(log);
			// Disabling before the submit shows the command read this same instance, since it
			// prints "IsEnable: False".
			_locator.Errors.Disable();

			DebugConsole.Instance.Submit("Settings PrintErrorsAreEnabled");

			Assert.Equal(new[] { "IsEnable: False" }, log.Lines);
		}

		/// <summary>
		/// The cases are an unknown command, one argument more than the command takes, and text
		/// that cannot parse as Int32. Each must come back as a log answer rather than an exception
		/// out of Submit.
		/// </summary>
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
			// With the register gone, the whole "Console" group is unknown and no handler
			// targeting DebugConsoleDebugCommand is left in the static CommandHandlers.Commands.
			UnityEngine.Object.DestroyImmediate(_register.gameObject);

			DebugConsole.Instance.Submit("Console CloseDebugConsole");

			Assert.Contains("Unknown command 'Console'", LastAnswer());
			Assert.DoesNotContain(CommandHandlers.Commands, command => command.Target is DebugConsoleDebugCommand);
		}
	}
}
