namespace SelneTia.JalraTo.Mvp.Views.GDPR
{
	/// <summary>
	/// Rich-text helpers for the consent message.
	/// </summary>
	public static class RichTextExtensions
	{
		/// <summary>
		/// Wraps every occurrence of phrase in text with the opening and closing tags; an empty text or
		/// phrase leaves the text unchanged.
		/// </summary>
		public static string SetRichTextTag(this string text, string phrase, string openTag, string closeTag)
		{
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(phrase))
			{
				return text;
			}

			return text.Replace(phrase, openTag + phrase + closeTag);
		}
	}
}
