/*
 * Translates string keys, with or without arguments, and reads raw dictionary entries by key.
 */
namespace SelneTia.Framework.Mvp.Models.Locale
{
    public interface ILocaleModel : IModel
    {
		string Translate(string key, string[] args);
		
		string Translate (string key);
		
		string GetDictionaryEntry(string key);
	}
}
