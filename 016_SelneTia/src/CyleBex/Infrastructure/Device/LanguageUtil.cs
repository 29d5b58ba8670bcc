/*
 * Converts between Unity's SystemLanguage values and language-code strings through one static
 * table, falling back to English in both directions. GetIETFSystemLanguage runs the forward lookup
 * on the device language Unity reports, while GetSystemLanguage scans the table in reverse and
 * logs an error before falling back.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Device
{
    public class LanguageUtil
    {
        /// <summary>
        /// Most codes are bare two-letter tags, but English maps to "en-us" and the two Chinese
        /// variants carry a region suffix, so reverse lookups must use those exact forms.
        /// </summary>
        private static Dictionary<SystemLanguage, string> _languages = new Dictionary<SystemLanguage, string>()
        {
            {SystemLanguage.Afrikaans, "af" },
            {SystemLanguage.Arabic, "ar" },
            {SystemLanguage.Basque, "eu" },
            {SystemLanguage.Belarusian, "be" },
            {SystemLanguage.Bulgarian, "bg" },
            {SystemLanguage.Catalan, "ca" },
            {SystemLanguage.Chinese, "zh" },
            {SystemLanguage.ChineseSimplified, "zh-cn" },
            {SystemLanguage.ChineseTraditional, "zh-tw" },
            {SystemLanguage.Czech, "cs" },
            {SystemLanguage.Danish, "da" },
            {SystemLanguage.Dutch, "nl" },
            {SystemLanguage.English, "en-us" },
            {SystemLanguage.Estonian, "et" },
            {SystemLanguage.Faroese, "fo" },
            {SystemLanguage.Finnish, "fi" },
            {SystemLanguage.French, "fr" },
            {SystemLanguage.German, "de" },
            {SystemLanguage.Greek, "el" },
            {SystemLanguage.Hebrew, "he" },
            {SystemLanguage.Hungarian, "hu" },
            {SystemLanguage.Icelandic, "is" },
            {SystemLanguage.Indonesian, "id" },
            {SystemLanguage.Italian, "it" },
            {SystemLanguage.Japanese, "ja" },
            {SystemLanguage.Korean, "ko" },
            {SystemLanguage.Latvian, "lv" },
            {SystemLanguage.Lithuanian, "lt" },
            {SystemLanguage.Norwegian, "no" },
            {SystemLanguage.Polish, "pl" },
            {SystemLanguage.Portuguese, "pt" },
            {SystemLanguage.Romanian, "ro" },
            {SystemLanguage.Russian, "ru" },
            {SystemLanguage.SerboCroatian, "sh" },
            {SystemLanguage.Slovak, "sk" },
            {SystemLanguage.Slovenian, "sl" },
            {SystemLanguage.Spanish, "es" },
            {SystemLanguage.Swedish, "sv" },
            {SystemLanguage.Thai, "th" },
            {SystemLanguage.Turkish, "tr" },
            {SystemLanguage.Ukrainian, "uk" },
            {SystemLanguage.Unknown, string.Empty },
            {SystemLanguage.Vietnamese, "vi" }
        };

        public static string GetIETFLangCode(SystemLanguage systemLanguage)
        {
            // Unknown is in the table but excluded here, so it and any value absent from the table
            // both return English's "en-us".
            if (_languages.ContainsKey(systemLanguage) && systemLanguage != SystemLanguage.Unknown)
                return _languages[systemLanguage];

            return _languages[SystemLanguage.English];
        }

        public static string GetIETFSystemLanguage()
        {
            SystemLanguage systemLanguage = Application.systemLanguage;
            return GetIETFLangCode(systemLanguage);
        }

        public static SystemLanguage GetSystemLanguage(string langIETFCode)
        {
            // A null code skips the scan and goes straight to the logged fallback.
            if (langIETFCode != null)
            {
                // Linear scan with exact, case-sensitive string equality: "fr" gives French, while
                // "en" or "EN-US" match nothing and end in the logged fallback to English.
                foreach (SystemLanguage key in _languages.Keys)
                {
                    if (_languages[key] == langIETFCode)
                    {
                        return key;
                    }
                }
            }

            Log.Error(null, "Could not find language with code {0}. Defaulting to english.", langIETFCode);
            return SystemLanguage.English;
        }
    }
}
