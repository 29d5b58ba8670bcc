/*
 * Exposes a read-only build number, New Relic token, Atlas host and debug console setting.
 */
namespace SelneTia.Framework.Mvp.Models.ApplicationConfiguration
{
    public interface IApplicationConfigurationModel : IModel
    {
        string BuildNumber { get; }
        string NewRelicToken { get; }
        string AtlasHost { get; }
        bool DebugConsoleEnabled { get; }
    }
}
