using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Selderen.CommandHandlerSystem;
using UnityEngine;

namespace Selderen.Console
{
	/// <summary>
	/// The debug console: keeps a log of everything Unity logs, runs the lines typed into it through
	/// the command handlers and keeps the recent ones in PlayerPrefs. Answers (unknown command, wrong
	/// arguments, what a command threw) are logged through UnityEngine.Debug and so reach the log like
	/// any other message. The console outlives the scene it is created in.
	/// </summary>
	public class DebugConsole : MonoBehaviour
	{
		/// <summary>
		/// PlayerPrefs key of the recent commands, stored one a line, newest first.
		/// </summary>
		public const string RecentCommandsKey = "Selderen.Console.RecentConsoleCommands";

		private const int MaxRecentCommands = 20;

		private static DebugConsole _instance;
		private static bool _isVisible;

		private readonly List<ConsoleLogEntry> _log = new List<ConsoleLogEntry>();
		private readonly List<string> _recentCommands = new List<string>();
		private ConsoleSuggestions _suggestions;
		private string _inputText = string.Empty;

		public static DebugConsole Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Whether the console is shown; the open gesture sets it, the close commands clear it.
		/// </summary>
		public static bool IsVisible
		{
			get { return _isVisible; }
			set { _isVisible = value; }
		}

		/// <summary>
		/// The recent commands, newest first. The list itself is handed out, so clearing it clears
		/// the console's history.
		/// </summary>
		public IList<string> RecentCommands
		{
			get { return _recentCommands; }
		}

		public IList<ConsoleLogEntry> LogEntries
		{
			get { return _log.AsReadOnly(); }
		}

		/// <summary>
		/// What has been typed into the input so far; the suggestions follow it.
		/// </summary>
		public string InputText
		{
			get { return _inputText; }
			set { _inputText = value ?? string.Empty; }
		}

		public IList<string> Suggestions
		{
			get { return _suggestions.Items; }
		}

		public void Awake()
		{
			_instance = this;
			_suggestions = new ConsoleSuggestions(this);
			LoadRecentCommands();
			DontDestroyOnLoad(gameObject);
			Application.logMessageReceived += OnLogMessageReceived;
		}

		public void Update()
		{
			_suggestions.Update(_inputText);
		}

		public void OnDestroy()
		{
			Application.logMessageReceived -= OnLogMessageReceived;
			if (_instance == this)
			{
				_instance = null;
			}
		}

		/// <summary>
		/// Runs one typed line (group, name, then the arguments; quote an argument holding spaces).
		/// The line is echoed into the log; a line that names a command goes to the recent commands.
		/// </summary>
		public void Submit(string line)
		{
			line = (line ?? string.Empty).Trim();
			_inputText = string.Empty;
			if (line.Length == 0)
			{
				return;
			}

			_log.Add(new ConsoleLogEntry("> " + line, string.Empty, LogType.Log));
			CommandResult result = CommandHandlers.Execute(line);
			if (result.Command != null)
			{
				AddRecentCommand(line);
			}

			if (result.Exception != null)
			{
				UnityEngine.Debug.LogException(result.Exception);
			}
			else if (!result.Succeeded)
			{
				UnityEngine.Debug.LogWarning(result.Message);
			}
			_suggestions.ForceRelayoutNextUpdate();
		}

		/// <summary>
		/// The suggestions for a partly typed line, which becomes the input.
		/// </summary>
		public IList<string> Suggest(string input)
		{
			InputText = input;
			_suggestions.Update(_inputText);
			return _suggestions.Items;
		}

		/// <summary>
		/// Writes the log to an HTML file. logTypes chooses the kinds of entry written; null writes
		/// them all.
		/// </summary>
		public void ExportLog(string filePath, bool includeStackTraces, ICollection<LogType> logTypes)
		{
			var html = new StringBuilder();
			html.AppendLine("<!DOCTYPE html>");
			html.AppendLine("<html><head><meta charset=\"utf-8\"><title>Debug Console Log</title></head><body>");
			foreach (ConsoleLogEntry entry in _log)
			{
				if (logTypes != null && !logTypes.Contains(entry.Type))
				{
					continue;
				}
				html.AppendFormat("<div class=\"{0}\"><b>{1:yyyy-MM-dd HH:mm:ss} [{0}]</b> {2}", entry.Type, entry.Time, WebUtility.HtmlEncode(entry.Message));
				if (includeStackTraces && !string.IsNullOrEmpty(entry.StackTrace))
				{
					html.AppendFormat("<pre>{0}</pre>", WebUtility.HtmlEncode(entry.StackTrace));
				}
				html.AppendLine("</div>");
			}
			html.AppendLine("</body></html>");
			File.WriteAllText(filePath, html.ToString());
		}

		private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
		{
			_log.Add(new ConsoleLogEntry(condition, stackTrace, type));
		}

		private void AddRecentCommand(string line)
		{
			_recentCommands.Remove(line);
			_recentCommands.Insert(0, line);
			if (_recentCommands.Count > MaxRecentCommands)
			{
				_recentCommands.RemoveRange(MaxRecentCommands, _recentCommands.Count - MaxRecentCommands);
			}
			PlayerPrefs.SetString(RecentCommandsKey, string.Join("\n", _recentCommands.ToArray()));
			PlayerPrefs.Save();
		}

		private void LoadRecentCommands()
		{
			_recentCommands.Clear();
			string saved = PlayerPrefs.GetString(RecentCommandsKey, string.Empty);
			foreach (string line in saved.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				_recentCommands.Add(line);
			}
		}
	}
}
