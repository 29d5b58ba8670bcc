/*
 * Locale text target kinds, and a setter for localized text.
 */
namespace SelneTia.JalraTo.Views
{
    public enum LocaleEntryType
    {
        TextMeshPro,
        Text
    }

    public interface ILocaleEntry
    {
        void SetText(string text);
    }
 }
