using System.Collections.Generic;
using System.Text;

namespace Selderen.CommandHandlerSystem
{
	/// <summary>
	/// Splits a typed line into words: group, name, then the arguments. Words are separated by white
	/// space; double quotes keep white space inside one word (Facebook PrintDisplayNameFull "Jo Bloggs")
	/// and "" gives an empty word.
	/// </summary>
	public static class CommandLine
	{
		public static List<string> Split(string line)
		{
			bool endsWithSeparator;
			return Split(line, out endsWithSeparator);
		}

		/// <summary>
		/// endsWithSeparator is true when the line is empty or ends outside a word, so the next word
		/// typed starts a new one.
		/// </summary>
		public static List<string> Split(string line, out bool endsWithSeparator)
		{
			var words = new List<string>();
			var word = new StringBuilder();
			bool inQuotes = false;
			bool inWord = false;

			foreach (char character in line ?? string.Empty)
			{
				if (character == '"')
				{
					inQuotes = !inQuotes;
					inWord = true;
				}
				else if (char.IsWhiteSpace(character) && !inQuotes)
				{
					if (inWord)
					{
						words.Add(word.ToString());
						word.Length = 0;
						inWord = false;
					}
				}
				else
				{
					word.Append(character);
					inWord = true;
				}
			}

			if (inWord)
			{
				words.Add(word.ToString());
			}
			endsWithSeparator = !inWord;
			return words;
		}

		/// <summary>
		/// Puts a word in quotes where Split would otherwise cut it up or drop it.
		/// </summary>
		public static string Quote(string word)
		{
			if (word.Length == 0 || word.IndexOf(' ') >= 0 || word.IndexOf('\t') >= 0)
			{
				return "\"" + word + "\"";
			}
			return word;
		}

		public static string Join(IEnumerable<string> words)
		{
			var line = new StringBuilder();
			foreach (string word in words)
			{
				if (line.Length > 0)
				{
					line.Append(' ');
				}
				line.Append(Quote(word));
			}
			return line.ToString();
		}
	}
}
