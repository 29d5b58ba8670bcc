// Stands in for CodeTitans.JSon (JSON library): JSonReader, parsing JSON text with System.Text.Json.
using System.Text.Json;

namespace CodeTitans.JSon
{
	/// <summary>
	/// Parses JSON text into an <see cref="IJSonObject"/> tree. Malformed text throws
	/// <see cref="JSonException"/>.
	/// </summary>
	public class JSonReader
	{
		readonly string _text;

		public JSonReader()
		{
		}

		public JSonReader(string text)
		{
			_text = text;
		}

		/// <summary>
		/// Reads the whole text the reader gives.
		/// </summary>
		public JSonReader(System.IO.TextReader reader)
			: this(reader.ReadToEnd())
		{
		}

		/// <summary>
		/// Parses the text given to the constructor.
		/// </summary>
		public IJSonObject ReadAsJSonObject()
		{
			return ReadAsJSonObject(_text);
		}

		public IJSonObject ReadAsJSonObject(string text)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			try
			{
				using (JsonDocument document = JsonDocument.Parse(text, options))
				{
					return Convert(document.RootElement);
				}
			}
			catch (JsonException ex)
			{
				throw new JSonException(ex.Message, ex);
			}
		}

		static IJSonObject Convert(JsonElement element)
		{
			JSonValue value;
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					value = JSonValue.Object();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						value.Add(property.Name, Convert(property.Value));
					}
					return value;
				case JsonValueKind.Array:
					value = JSonValue.Array();
					foreach (JsonElement item in element.EnumerateArray())
					{
						value.Add(Convert(item));
					}
					return value;
				case JsonValueKind.String:
					return JSonValue.String(element.GetString());
				case JsonValueKind.Number:
					return JSonValue.Number(element.GetRawText());
				case JsonValueKind.True:
					return JSonValue.Boolean(true);
				case JsonValueKind.False:
					return JSonValue.Boolean(false);
				default:
					return JSonValue.Null();
			}
		}
	}
}
