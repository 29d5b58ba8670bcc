/*
 * Console commands over the locale model. Translate is called through the ILocaleModel interface,
 * while Unload and Load go through the concrete LocaleModel type. All three resolve the model from
 * the locator on each call.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Locale;
using Selderen.CommandHandlerSystem;
using LocaleModel = SelneTia.Framework.Mvp.Models.Locale.Impl.LocaleModel;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class LocaleModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Locale", Description = "Given a translation key displays the value")]
        public void PrintTranslation(string key)
        {
            // The key is passed as typed, and whatever Translate returns is logged without change.
            Log.Info(Name, "Translation: {0}", Get<ILocaleModel>().Translate(key));
        }

        [CommandHandler(Group = "Locale", Description = "Unloads the current localization")]
        public void UnloadLocale()
        {
            // Unload and Load are reached through the concrete LocaleModel alias, not through
            // ILocaleModel.
            Get<LocaleModel>().Unload();
            Log.Info(Name, "Locale Unloaded");
        }

        [CommandHandler(Group = "Locale", Description = "Loads a custom localization")]
        public void LoadLocale(string localePath)
        {
            // The path string goes to Load unchanged, and "Locale Loaded" is logged once Load
            // returns.
            Get<LocaleModel>().Load(localePath);
            Log.Info(Name, "Locale Loaded");
        }
    }
}
