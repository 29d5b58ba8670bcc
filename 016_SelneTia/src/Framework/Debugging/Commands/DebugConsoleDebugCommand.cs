/*
 * Console commands that act on the debug console itself: hiding it, wiping its command history,
 * toggling Unity logging, dumping a wiki table of every command handler and exporting the session
 * log. Clearing history touches the in-memory list, the PlayerPrefs entry that persists it and the
 * suggestion view, in that order.
 */
using System.Collections.Generic;
using System.IO;
using Selderen.CommandHandlerSystem;
using Selderen.Console;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SelneTia.Framework.Debugging.Commands
{
	public class DebugConsoleDebugCommand : DebugCommand
	{
		#region Command Handlers

		/// <summary>
		///     This method closes the debug console
		/// </summary>
		[CommandHandler(Group = "Console", Description = "Closes the Debug Console")]
		public void CloseDebugConsole()
		{
			DebugConsole.IsVisible = false;
		}

		/// <summary>
		///     This method closes clears the recent commands in the debug console
		/// </summary>
		[CommandHandler(Group = "Console", Description = "Clears the recent commands in the Debug Console")]
		public void ClearRecentConsoleCommands()
		{
			// An exception from any step, such as a failed cast or a missing reflected member, is
			// caught and reported as a warning, and the steps after the failing one do not run.
			try
			{
				ClearInstance();
				ClearStorage();

				UpdateConsole();
				Log.Info(this, "ClearRecentConsoleCommands Complete");
			}
			catch
			{
				Log.Warn(this, "Unable to run ClearRecentConsoleCommands");
			}
		}

		private void ClearInstance()
		{
			// The cast assumes RecentCommands is backed by a List<string>; otherwise it throws
			// into the caller's catch.
			var instance = (List<string>) DebugConsole.Instance.RecentCommands;
			instance.Clear();
		}

		private void ClearStorage()
		{
			// Save flushes the deletion so the cleared history does not come back on the next
			// launch.
			PlayerPrefs.DeleteKey("Selderen.Console.RecentConsoleCommands");
			PlayerPrefs.Save();
		}

		private void UpdateConsole()
		{
			// _suggestions is a private console field reached by reflection; if it is renamed,
			// GetField returns null and the call throws.
			var suggestions = GetPrivateValue(DebugConsole.Instance, "_suggestions");
			var method = suggestions.GetType().GetMethod("ForceRelayoutNextUpdate");
			method.Invoke(suggestions, null);
		}

		private object GetPrivateValue(object target, string fieldName)
		{
			var field = target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
			return field.GetValue(target);
		}

		/// <summary>
		///     This method toggles Unity Debug logging
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Toggles logs being recorded")]
		public void ToggleLogging()
		{
			// Flips Unity's logger for the whole app, which also silences later UnityEngine.Debug.Log output
			// such as DocumentCommands.
			UnityEngine.Debug.unityLogger.logEnabled = !UnityEngine.Debug.unityLogger.logEnabled;
			Log.Info(Name, "UnityEngine.Debug.unityLogger.logEnabled: {0}", UnityEngine.Debug.unityLogger.logEnabled);
		}

		/// <summary>
		///     This method outputs a list of all possible commands in wiki markup formatting
		/// </summary>
		[CommandHandler(Group = "Console", Description = "Outputs a list of all possible commands in wiki markup formatting")]
		public void DocumentCommands()
		{
			string output = "||Group||Name||Description||\n";
			IEnumerable<Type> types = Assembly.GetExecutingAssembly().GetTypes().Where(assemblyType =>
			{
				// IsAssignableFrom also matches DebugCommand itself, not only its subclasses.
				bool assignableFrom = typeof(DebugCommand).IsAssignableFrom(assemblyType);
				return assignableFrom;
			});

			foreach (var type in types)
			{
				// Without DeclaredOnly this also returns inherited public and protected methods,
				// and only the first CommandHandler attribute on each method is used.
				MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				foreach (var method in methods)
				{
					object[] attributes = method.GetCustomAttributes(typeof(CommandHandlerAttribute), true);
					if (attributes.Any())
					{
						CommandHandlerAttribute handler = (CommandHandlerAttribute) attributes[0];
						// A row looks like |Console|Close Debug Console|Closes the Debug Console
						// |.
						output += string.Format("|{0}|{1}|{2} |\n", handler.Group, AddSpacesToSentence(method.Name, true), handler.Description);
					}
				}
			}

			UnityEngine.Debug.Log(output);
		}

		private static string AddSpacesToSentence(string text, bool preserveAcronyms)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;
			StringBuilder newText = new StringBuilder(text.Length*2);
			newText.Append(text[0]);
			for (int i = 1; i < text.Length; i++)
			{
				// A space goes before a capital that follows a character that is neither a space
				// nor a capital, or, with preserveAcronyms, before the last capital of a run when
				// a non-capital follows it; PrintABTestValue becomes Print AB Test Value.
				if (char.IsUpper(text[i]))
					if ((text[i - 1] != ' ' && !char.IsUpper(text[i - 1])) ||
					    (preserveAcronyms && char.IsUpper(text[i - 1]) &&
					     i < text.Length - 1 && !char.IsUpper(text[i + 1])))
						newText.Append(' ');
				newText.Append(text[i]);
			}
			return newText.ToString();
		}

		[CommandHandler(Group = "Console", Description = "Saves the current session to a file in the app data directory")]
		public void SaveToFile(string name = "")
		{
			if (string.IsNullOrEmpty(name))
			{
				// An empty name falls back to the local time, so each unnamed save gets its own
				// file, down to the second.
				name = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			}
			// The -log.html suffix is always appended, so the name crash writes crash-log.html
			// under persistentDataPath.
			var filepath = Path.Combine(Application.persistentDataPath, name + "-log.html");

			DebugConsole.Instance.ExportLog(filepath, true, null);

			Log.Info(this, "Saved Log: {0}", filepath);
		}

		#endregion
	}
}
