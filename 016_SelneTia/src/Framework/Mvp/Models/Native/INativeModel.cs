/*
 * Exposes the platform name plus the bundle version and build as strings.
 */
namespace SelneTia.Framework.Mvp.Models.Native
{
	public interface INativeModel : IModel
	{
		string Platform { get; }

		string BundleVersion { get; }

		string BundleBuild { get; }
	}
}
