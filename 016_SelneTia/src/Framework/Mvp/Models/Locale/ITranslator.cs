using System;

namespace SelneTia.Framework.Mvp.Models.Locale
{
    /// <summary>
    /// ITranslator is responsible for translating a locale key (i.e. using <see cref="SelneTia.CoreTech.DataContracts.CrmLocaleKey"/>)
    /// into a localized text string and any variable replacements defined through the ICrmConfiguration
    /// </summary>
    public interface ITranslator
    {
        /// <summary>
        /// Each overload takes an Enum or a string key. The params args fill the placeholders in
        /// the text.
        /// </summary>
        string Translate(Enum key);
        string Translate(Enum key, params string[] args);
        string Translate(string key);
        string Translate(string key, params string[] args);
    }
}
