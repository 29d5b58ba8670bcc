/*
 * Addition to the locale model that looks up a dictionary entry by string key.
 */
using SelneTia.Framework.Mvp.Models.Locale;

namespace SelneTia.JalraTo.Mvp.Models.Locale 
{
    public interface ICashmanLocaleModel : ILocaleModel
    {
        string GetDictionaryEntry(string key);
    }
}
