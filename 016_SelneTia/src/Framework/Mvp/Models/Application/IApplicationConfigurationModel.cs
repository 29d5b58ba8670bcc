/*
 * Read-only app configuration: automation flag, version and build strings, Atlas host and
 * environment, plus canvas scale and game offsets.
 */
namespace SelneTia.Framework.Mvp.Models.Application
{
    public interface IApplicationConfigurationModel : IModel
    {
        bool Automation { get; }
		string AtlasVersionNumber { get; }
		string VersionNumber { get; }
		string BuildNumber { get; }
		bool BuildNumberEnabled { get; }

		string AtlasHost { get; }

        SelneTia.CyleBex.Infrastructure.EnvironmentType Environment { get; }

        float CanvasScaleFactor { get; }
        float GameXOffset { get; }
        float GameYOffset { get; }
    }
}
